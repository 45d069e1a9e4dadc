/*
 * Routes Unity log messages into an on-screen scrolling window and, optionally, into a text file
 * under persistentDataPath. Start sets Debuger logging and registers HandleLog as the log
 * callback. HandleLog queues messages into two static lists; OnGUI draws the display list through
 * Display, and Update drains the save list to disk each frame. Both lists are static, so every
 * instance and every caller of the public static add methods shares them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class DebugergerManager : MonoBehaviour
{
    /// <summary>
    /// 是否启用 debug 信息输出
    /// </summary>
    public bool m_isEnableDebugerOut = true;
    /// <summary>
    /// 是否启用 debug 信息显示在屏幕上
    /// </summary>
    public bool m_isEnableShowLogInGui = true;  

    /// <summary>
    /// When true, stack traces of logged messages also go to the GUI list, and the window opens
    /// even if plain log display is off.
    /// </summary>
    public bool m_isEnableShowTraceInfoInGui = false;
    /// <summary>
    /// 是否启用将 debug 信息保存到文本文件中
    /// </summary>
    public bool m_isEnableSaveInText = false;
    //debug 信息显示在屏幕 文本
    private static List<string> m_GuiTextLines = new List<string>();
    private static List<string> m_TxtSavetoFile = new List<string>();

    //存放 debug 文本路径
    private string m_DebugerTextPath;

    /// <summary>
    /// Width scale relative to a 640-pixel-wide reference; it is set in Start.
    /// </summary>
    protected float ScreenFactor;

    void Start()
    {
        // When output is disabled, Start returns before registering HandleLog, so Unity log
        // messages reach neither the GUI list nor the file list.
        if (!m_isEnableDebugerOut)
        {
            Debuger.EnableLog = m_isEnableDebugerOut;
            return;
        }

        Debuger.EnableLog = m_isEnableDebugerOut;
        //注册debugerLog回调
        Application.RegisterLogCallback(HandleLog);
        // A 1280-pixel-wide screen gives 2, so the scroll area in Display is 400 by 400.
        ScreenFactor = Screen.width / 640f;
        if (!m_isEnableSaveInText)
        {
            return;
        }
        m_DebugerTextPath = Application.persistentDataPath + "/outLog.txt";
        // An earlier file is deleted so each run starts with an empty log; WriteLogToFile then
        // appends to it.
        if (File.Exists(m_DebugerTextPath))
        {
            File.Delete(m_DebugerTextPath);
        }
    }
    private void Update()
    {
        WriteLogToFile();
    }

    /// <summary>
    /// 界面显示debug信息
    /// </summary>
    /// <param name="windowID"></param>
    public Vector2 scrollPosition;
    private void Display(int windowID)
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(200 * ScreenFactor), GUILayout.Height(200 * ScreenFactor));
        GUI.color = Color.green;
        int count = m_GuiTextLines.Count;
        for (int i = 0; i < count; i++)
        {
            GUILayout.Label(m_GuiTextLines[i]);
        }

        GUILayout.EndScrollView();
    }

    public void OnGUI()
    {
        if (!m_isEnableShowLogInGui && !m_isEnableShowTraceInfoInGui)
        {
            return;
        }
        // Window id 500 uses Display as its content callback and is drawn whenever either GUI flag
        // is set.
        GUILayout.Window(500, new Rect(50, 50, 200, 50), Display, "Debuger Info");
    }

    /// <summary>
    /// debug信息回调
    /// </summary>
    /// <param name="logString"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only these four log types go to the screen list; the save step below runs without this
        // type check.
        if (type == LogType.Log || type == LogType.Exception || type == LogType.Warning || type == LogType.Error)
        {
            if (m_isEnableShowLogInGui)
            {
                AddToShowList(logString);
            }
            if (m_isEnableShowTraceInfoInGui)
            {
                AddToShowList(stackTrace);
            }
        }
        if (m_isEnableSaveInText)
        {
            AddToSaveList(logString);
        }
    }
    /// <summary>
    /// 添加显示的 debug 信息队列
    /// </summary>
    /// <param name="strLog"></param>
    public static void AddToShowList(params object[] objs)
    {
        // The text starts with a space and joins the values with ", ": ("hit", 3) gives " hit, 3".
        // Every element is passed to ToString, so each must be non-null.
        string strLog = " ";
        for (int i = 0; i < objs.Length; i++)
        {
            if (i == 0)
            {
                strLog += objs[i].ToString();
            }
            else
            {
                strLog = strLog + ", " + objs[i].ToString();
            }
        }
        if (Application.isPlaying)
        {
            // Once more than 20 lines are held, the oldest is dropped before the new one is added,
            // so the list tops out at 21 lines.
            if (m_GuiTextLines.Count > 20)
            {
                m_GuiTextLines.RemoveAt(0);
            }
            m_GuiTextLines.Add(strLog);
        }
    }
    /// <summary>
    /// 添加要保存的队列
    /// </summary>
    /// <param name="strLog"></param>
    public static void AddToSaveList(string strLog)
    {
        m_TxtSavetoFile.Add(strLog);
    }
    /// <summary>
    /// 将队列中剩余 debug信息写入文本中
    /// </summary>
    private void WriteLogToFile()
    {
        if (!m_isEnableDebugerOut)
        {
            return;
        }
        // The loop walks an array copy, so removing written items from the list does not disturb
        // it. The file is opened in append mode with UTF-8 for each line.
        if (m_TxtSavetoFile.Count > 0)
        {
            string[] lines = m_TxtSavetoFile.ToArray();
            foreach (var item in lines)
            {
                using (StreamWriter writer = new StreamWriter(m_DebugerTextPath, true, System.Text.Encoding.UTF8))
                {
                    writer.WriteLine(item);
                }
                m_TxtSavetoFile.Remove(item);
            }
        }
    }
}
