/*
 * Spawns a copy of the star template at a screen offset and tweens it to the target while
 * shrinking, destroying it when done.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 拾取星星时的飞星动画：在角色所在的屏幕位置生成一颗星星，飞向上方的宠物能量星并缩小消失。
/// CameraMove_zh 传入的是角色相对相机的偏移，本物体挂在 UI 相机正中，所以偏移就是星星的起点。
/// </summary>
public class UIAddStarEffect : MonoBehaviour
{
    public static UIAddStarEffect instance;

    [SerializeField]
    private GameObject starPre;         //星星预设
    [SerializeField]
    private Transform target;           //飞向的目标（宠物能量星）
    [SerializeField]
    private float flyTime = 0.6f;       //飞行时间

    void Awake()
    {
        instance = this;
        // A template kept under this object is only copied, never shown itself.
        if (starPre.transform.parent == transform)
        {
            starPre.SetActive(false);
        }
    }

    public void CreateStar(Vector3 offset)
    {
        GameObject star = Instantiate(starPre) as GameObject;
        star.transform.parent = transform;
        star.transform.localPosition = new Vector3(offset.x, offset.y, 0f);
        star.SetActive(true);

        // The target's world position is turned into this object's local space, where the star
        // moves, and flattened to z 0.
        Vector3 endPos = transform.InverseTransformPoint(target.position);
        endPos.z = 0f;
        // Both tweens share flyTime and easing, so the star is at half size when it lands.
        star.transform.DOScale(star.transform.localScale * 0.5f, flyTime).SetEase(Ease.InQuad);
        star.transform.DOLocalMove(endPos, flyTime).SetEase(Ease.InQuad).OnComplete(() => Destroy(star));
    }
}
