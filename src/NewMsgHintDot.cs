/*
 * Shows a hint dot while its count is above zero. Negative counts are stored as 0, and each set
 * tweens the object's scale to one or to zero.
 */
using UnityEngine;
/// <summary>
/// 消息小红点处理
/// </summary>
public class NewMsgHintDot : MonoBehaviour
{
    private int valueOfMsg;

    public int ValueOfMsg
    {
        get
        {
            return valueOfMsg;
        }
        set
        {
            if (value < 0) { value = 0; }
            valueOfMsg = value;
            ShowHint(valueOfMsg > 0);
        }
    }
    private void ShowHint(bool isShow)
    {
        // Stops any running tween first, so a quick show and hide do not overlap.
        Util_zh.DoTweenKill(gameObject);
        if (isShow)
        {
            Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear, 0.05f, Vector3.one, gameObject);
        }
        else
        {
            Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear, 0.1f, Vector3.zero, gameObject);
        }
    }
}
