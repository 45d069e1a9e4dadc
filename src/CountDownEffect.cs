/*
 * Shows one countdown number per pooled instance: setting NumValue updates the text, scales it up
 * by popScale and tweens it back over 0.25 seconds, then recycles it after showTime. The resting
 * scale is read from the transform on the first set and restored before recycling, so a reused
 * instance starts from its prefab size.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 倒计时数字特效（对象池预设）：设置 NumValue 后显示该数字，从放大状态缩回原大小，
/// 停留到一秒结束时回收到对象池，下一秒的数字由调用方重新取出。
/// </summary>
public class CountDownEffect : MonoBehaviour
{
    [SerializeField]
    private TextMesh numText;           //数字文本
    [SerializeField]
    private float showTime = 0.95f;     //每个数字显示的时间
    [SerializeField]
    private float popScale = 1.6f;      //出现时的放大倍数

    private int numValue;
    private Vector3 initScale = Vector3.one;
    private bool isInit;

    public int NumValue
    {
        get { return numValue; }
        set
        {
            numValue = value;
            if (!isInit)
            {
                // The prefab's own scale is the size the number settles to.
                initScale = transform.localScale;
                isInit = true;
            }
            numText.text = numValue.ToString();
            // 数字从放大状态弹回原大小
            transform.localScale = initScale * popScale;
            transform.DOScale(initScale, 0.25f).SetEase(Ease.OutBack);
            // Cancelling first restarts the timer, so setting a new value within showTime keeps
            // the instance alive instead of recycling it early.
            CancelInvoke("RecycleSelf");
            Invoke("RecycleSelf", showTime);
        }
    }

    void RecycleSelf()
    {
        // Resets any scale left mid-tween before the instance goes back to the pool.
        transform.localScale = initScale;
        this.Recycle();
    }
}
