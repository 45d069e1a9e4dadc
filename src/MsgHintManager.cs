/*
 * Spawns pooled MsgHint toasts, stacking each new one above the previous toast while that one is
 * still active.
 */
using UnityEngine;

public class MsgHintManager : MonoBehaviour {

    public MsgHint msgPre;
    MsgHint tempMsg, preTmpMsg;
    float lineOffset = 0.3f;
    float msgPosY;
    Vector3 createPos;

    public static MsgHintManager instance;
    void Awake()
    {
        instance = this;
        msgPre.CreatePool();
        createPos = new Vector3(1.8f, -1.8f, -2.05f);
    }

    /// <summary>
    /// 创建消息提示框
    /// </summary>
    /// <param name="msgStr">提示内容</param>
    /// <param name="playerName">玩家名</param>
    public void CreateMsg(string msgStr,string playerName = null)
    {
        preTmpMsg = tempMsg;
        tempMsg = msgPre.Spawn();
        tempMsg.transform.SetParent(transform);
        tempMsg.SetMsg(msgStr, playerName);
        if (preTmpMsg == null || !preTmpMsg.gameObject.activeSelf)
        {
            // With no visible predecessor, y starts at -1.8 plus 0.3 per line, so a 2-line message
            // sits at -1.2.
            msgPosY = -1.8f + lineOffset * tempMsg.textLine;
        }
        else
        {
            // Stacks above the previous toast: a previous y of -1.2 and a 1-line message give -1.2
            // + 0.3 + 0.5 = -0.4.
            msgPosY = preTmpMsg.transform.localPosition.y + lineOffset * tempMsg.textLine + 0.5f;
        }
        createPos.y = msgPosY;
        tempMsg.transform.localPosition = createPos;
    }
}
