/*
 * Shows one scrolling message. SetStr measures the text, SetLocalPos places it after the previous
 * bar or at the right edge, and Update moves it left at 1 unit per second until it has fully
 * passed the left edge, when RollingMgr recycles it.
 */
using UnityEngine;

public class RollingBar : MonoBehaviour
{
    private string textStr;
    public TextMesh text;
    public float textWidth;

    Vector3 moveSpeed = new Vector3(-1, 0, 0);

    public void SetStr(string str)
    {
        textStr = str;

        // Measured with a very large limit, so the width is the text's full length; times 0.01
        // gives local units, so 300 becomes 3.0.
        int width = Util_zh.TextOfWidth(text, textStr, 999999);

        textWidth = width * 0.01f;        
    }
    public void SetLocalPos(RollingBar preBar = null)
    {
        transform.SetParent(RollingMgr.instance.barContent);

        if (preBar == null)
        {           
            transform.localPosition = Vector3.right * RollingMgr.initX;
        }
        else
        {
            // Starts 1.5 units after the previous bar's end; with the previous bar at 4 and width
            // 3 this gives 8.5, but if it has scrolled to 1 with width 2 the result, 4.5, is
            // raised to initX.
            float x = preBar.transform.localPosition.x + preBar.GetWidth() + 1.5f;

            if (x > RollingMgr.initX)
            {
                transform.localPosition = Vector3.right * x;
            }
            else
            {
                transform.localPosition = Vector3.right * RollingMgr.initX;
            }            
        }
    }
    public float GetWidth()
    {
        return textWidth;
    }

    void Update()
    {        
        // With initX 6 and width 3, the bar is recycled once x reaches -9.
        if (transform.localPosition.x > -(textWidth + RollingMgr.initX))
        {
            transform.Translate(moveSpeed * Time.deltaTime); 
        }
        else
        {
            RollingMgr.instance.RecycleBar(this);
        }
    }
}
