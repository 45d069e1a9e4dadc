using UnityEngine;
using DG.Tweening;
using Mogo.Util;

/// <summary>
/// Plays an entrance animation for a set of modules. Start records each module's local position or
/// scale. Move jumps the module by its TransOffset, then tweens it back to the recorded value over
/// 0.6 s with OutBack. When MoveTypes is not empty, it gives a type for each module and overrides
/// MoveType; type 0 moves position and type 1 moves scale.
/// </summary>
public class SenceModuleMove : MonoBehaviour
{
    public EScene PreviousScene;
    public bool HasBackButton;
    public GameObject[] Modules;
    public Vector3[] TransOffset;
    public int MoveType = 0;
    public int[] MoveTypes;
    Vector3[] InitPos = null;
    public bool isShowOn;
    public bool isDontMove;
    Transform[] TargetLocalPos;

    const float TweenTime = .6f;

    void Start()
    {
        // Any type other than 0 or 1 leaves the module's entry at zero, and ModuleMove ignores
        // that module.
        InitPos = new Vector3[Modules.Length];
        if (MoveTypes.Length == 0)
        {
            if (MoveType == 0)
            {
                for (int i = 0; i < Modules.Length; i++)
                {
                    InitPos[i] = Modules[i].transform.localPosition;
                }
            } else if (MoveType == 1)
            {
                for (int i = 0; i < Modules.Length; i++)
                {
                    InitPos[i] = Modules[i].transform.localScale;
                }
            }
        }
        else
        {
            for (int i = 0; i < Modules.Length; i++)
            {
                if (MoveTypes[i] == 0)
                {
                    InitPos[i] = Modules[i].transform.localPosition;
                } else if (MoveTypes[i] == 1)
                {
                    InitPos[i] = Modules[i].transform.localScale;
                }
            }
        }
    }

    /// <summary>
    /// Needs Start to have run first. TransOffset, and MoveTypes when not empty, must be at least
    /// as long as Modules.
    /// </summary>
    public void Move()
    {
        if (isDontMove) return;
        if (MoveTypes.Length == 0)
        {
            for (int i = 0; i < Modules.Length; i++)
            {
                ModuleMove(MoveType, Modules[i], TransOffset[i], InitPos[i], TweenTime, DG.Tweening.Ease.OutBack);
            }
        }
        else
        {
            for (int i = 0; i < Modules.Length; i++)
            {
                ModuleMove(MoveTypes[i], Modules[i], TransOffset[i], InitPos[i], TweenTime, DG.Tweening.Ease.OutBack);
            }
        }
    }

    void ModuleMove(int MoveType, GameObject TargetObj, Vector3 Offset, Vector3 initPos, float time, DG.Tweening.Ease easeType)
    {
        DG.Tweening.DOTween.Kill(transform);
        if (MoveType == 0)
        {
            // Example: a module at (0,0,0) with offset (0,-5,0) jumps to (0,-5,0) and tweens back
            // to the origin. The offset is added to the current value, not to the recorded one.
            TargetObj.transform.localPosition += Offset;
            TargetObj.transform.DOLocalMove(initPos, time).SetEase(easeType);
        }
        else if (MoveType == 1)
        {
            TargetObj.transform.localScale += Offset;
            TargetObj.transform.DOScale(initPos, time).SetEase(easeType);
        }
    }
}
