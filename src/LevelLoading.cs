using UnityEngine;

/// <summary>
/// 过渡场景（PVELoadingScene、PVPLoadingScene）：进入后载入 GlobalData.TargetLoadLevelName 指定的场景。
/// 联网比赛的各玩家到了 GameScene 才发送 Ready，服务器收齐后才发 PVPLoadFinish，所以这里不等它。
/// </summary>
public class LevelLoading : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevelAsync(GlobalData.TargetLoadLevelName);
    }
}
