using UnityEngine;

/// <summary>
/// 网络延迟显示。TripTime 是服务器报告的往返时间（毫秒，数字字符串），比赛同步按它补偿。
/// </summary>
public class HUDFPS : MonoBehaviour
{
    public static string TripTime = "0";
}
