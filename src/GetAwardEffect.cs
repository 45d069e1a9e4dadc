using UnityEngine;

/// <summary>
/// 领取奖励时的特效预设（PromotionManager 为它建对象池）。
/// </summary>
public class GetAwardEffect : MonoBehaviour
{
}
