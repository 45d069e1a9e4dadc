/*
 * Captures Unity log messages during play and writes each one as a JSON object into a timestamped
 * file, so the file as a whole forms a JSON array. OnEnable opens the writer, writes "[" and
 * registers HandleLog; OnDisable unregisters it, writes "]" and closes the file.
 * UnityTraceListener sends System.Diagnostics trace output to Unity's log.
 */
using System;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class LogJSON {
    public string t;
    public string tm;
    public string l;
    public string s;

    public LogJSON() {

    }

    /// <summary>
    /// Puts the fields into a dictionary and has MiniJSON serialize it, so quoting and escaping of
    /// the values is left to the serializer.
    /// </summary>
    public string ToString() {
        System.Collections.Generic.Dictionary<string, string> jsonDict = new System.Collections.Generic.Dictionary<string, string>();
        jsonDict.Add("t", t);
        jsonDict.Add("tm", tm);
        jsonDict.Add("l", l);
        jsonDict.Add("s", s);
        return MiniJSON.Json.Serialize(jsonDict);
    }
}

[ExecuteInEditMode]
public class TJDebug : MonoBehaviour
{
    public string fileName = "MyGame";
    public bool showTime = false;

    public bool useAbsolutePath = false;
    public string absolutePath = @"c:\";
    public string filePath = "";
    public string filePathFull = "";
    public int count = 0;

    private StreamWriter fileWriter;
    private string text;

    void OnEnable()
    {
        System.Diagnostics.Trace.Listeners.Add(new UnityTraceListener());

        // Runs in edit mode as well, so the path fields update in the inspector even though no
        // file is opened there.
        UpdateFilePath();

        if (Application.isPlaying)
        {
            count = 0;
            // Passing false overwrites any existing file, though the per-second timestamp in the
            // name normally keeps each session's file distinct.
            fileWriter = new StreamWriter(filePathFull, false);
            fileWriter.AutoFlush = true;
            fileWriter.WriteLine("[");
            Application.RegisterLogCallback(HandleLog);
        }
    }

    void OnDisable()
    {
        if (Application.isPlaying)
        {
            Application.RegisterLogCallback(null);
            fileWriter.WriteLine("\n]");
            fileWriter.Close();
        }

    }

    public void UpdateFilePath()
    {
        filePath = (useAbsolutePath) ? absolutePath : Application.persistentDataPath;
        filePathFull = Path.Combine(filePath, fileName + "." + DateTime.Now.ToString("yyyy.MM.dd.HH.mm.ss") + ".json");
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        Debug.Log("123");
        LogJSON logJSON = new LogJSON();

        text = string.Empty;

        if (LogType.Assert == type)
        {
            logJSON.t = "Assert";
            logJSON.l = logString;
        }else if(LogType.Exception == type)
        {
            logJSON.t = "Exception";
            logJSON.l = logString;
        }else
        {
            // A message like "[Net] connected" gives idx 4, so t becomes "Net" and l becomes
            // "connected"; without a closing bracket after the first character, or with no room
            // for a separator after it, the log type name is used instead.
            int idx = logString.IndexOf("]");
            if (idx > 0 && idx + 2 <= logString.Length)
            {
                logJSON.t = logString.Substring(1, idx - 1);
                logJSON.l = logString.Substring(idx + 2);
            }else
            {
                logJSON.t = type.ToString();
                logJSON.l = logString;
            }
        }

        Debug.Log("logString : " + logString);
        logJSON.s = stackTrace;
        logJSON.tm = System.DateTime.Now.ToString("yyyy.MM.dd.HH.mm.ss");

        // Writing no comma before the first entry keeps the array valid JSON.
        if (count == 0)
        {
            fileWriter.Write(logJSON.ToString());
        }else
        {
            fileWriter.Write(",\n" + logJSON.ToString());            
        }

        count++;
    }
}

public class UnityTraceListener : System.Diagnostics.TraceListener
{
    public override void Fail(string message)
    {
        string msg = string.Format("Application failure: {0}", message);
        UnityEngine.Debug.LogError(msg);
        // Throwing as well as logging makes a failed trace assertion stop the caller.
        throw new ApplicationException(msg);
    }

    public override void Write(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public override void WriteLine(string message)
    {
        UnityEngine.Debug.Log(message);
    }
}
