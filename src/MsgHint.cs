/*
 * A toast message. SetMsg wraps the text, counts its lines, resizes the background to fit and can
 * colour the player's name. Each time the object is enabled, it slides 3.6 units left, stays for
 * 1.5 s, slides back and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class MsgHint : MonoBehaviour {

    TextMesh msgText;
    int _textLine;
    public int textLine
    {
        set
        {
            _textLine = value;
            // Height is a base of 50 plus 30 per line, with the width unchanged: 2 lines give 110.
            BG.dimensions = new Vector2(BG.dimensions.x,50 + _textLine * 30);
        }
        get
        {
            return _textLine;
        }
    }
    tk2dSlicedSprite BG;
    int lineWidth = 230;
    float duringTime = 1.5f;
	void Awake () {
        BG = transform.FindChild("BG").GetComponent<tk2dSlicedSprite>();
        msgText = transform.FindChild("MsgText").GetComponent<TextMesh>();
	}

    void OnEnable()
    {
        StartCoroutine("ShowMsg");
    }

    /// <summary>
    /// 设置弹出消息提示
    /// </summary>
    /// <param name="msgStr"></param>
    public void SetMsg(string msgStr,string playerName)
    {
        // Element 0 is the text wrapped to lineWidth 230, and element 1 is its line count as a
        // string.
        string[] msgResult = Util_zh.TextHandle(msgText, msgStr, lineWidth);
        textLine = int.Parse(msgResult[1]);

        if (playerName != null && msgResult[0].Contains(playerName))
        {
            // Every occurrence of the name is wrapped in the colour tag.
            msgResult[0] = msgResult[0].Replace(playerName, "<color=#FF6347>" + playerName + "</color>");
        }
        msgText.text = msgResult[0];
    }

	IEnumerator ShowMsg(){
        float distance = 3.6f;
        float time = 0.5f;
        // Waits one frame so the caller can set the text and position before the slide starts.
        yield return 1;
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutExpo, time, Vector3.left * distance, gameObject);
        yield return new WaitForSeconds(duringTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutExpo, time, Vector3.right * distance, gameObject);
        yield return new WaitForSeconds(time);
        ReycleSelf();
    }

    void ReycleSelf()
    {
        GameObject.Destroy(gameObject);
    }
}
