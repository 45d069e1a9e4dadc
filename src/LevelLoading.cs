using UnityEngine;

/// <summary>
/// 过渡场景 PVELoadingScene：进入后载入 GlobalData.TargetLoadLevelName 指定的场景。
/// </summary>
public class PVELoading : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevelAsync(GlobalData.TargetLoadLevelName);
    }
}
