/*
 * Moves a platform forever: back and forth along X or Y, or around a square. cubeMove starts the
 * CubeMove coroutine with the current cubeMoveType. The coroutine waits DelayTime once, then
 * issues one MoveAdd tween per cycle. Each cycle lasts MoveTime plus WaitTime, 2.3 seconds with
 * the defaults, and the offset fields themselves hold the sign state between cycles.
 */
using UnityEngine;
using System.Collections;

public class MapCubeGroundMove : MonoBehaviour
{

    /// <summary>
    /// Move_X and Move_Y swing along one axis; Move_XY steps right, down, left and up in turn.
    /// </summary>
    public enum MoveType
    {
        Move_X,
        Move_Y,
        Move_XY,
    }

    // Use this for initialization
    void Start()
    {
        
    }

    void OnDestroy()
    {
        
    }
    public MoveType cubeMoveType;

    public float Offset_X = 4;
    public float Offset_Y = 4;

 

    /// <summary>
    /// Picks which Move_XY step comes first: 0 right, 1 down, 2 left, 3 up.
    /// </summary>
    public int Move_XY_InitPos;

    public float DelayTime;

    public float MoveTime = 0.8f;
    public float WaitTime = 1.5f;

    void cubeMove()
    {
        StartCoroutine(CubeMove(cubeMoveType));
    }

    IEnumerator CubeMove(MoveType moveType)
    {
        yield return new WaitForSeconds(DelayTime);
        if (moveType == MoveType.Move_Y)
        {
            while (true)
            {
                // The sign flips before the move, so with Offset_Y 4 the first move is 4 down,
                // then 4 up, and so on. The field keeps the flipped value.
                Offset_Y = -Offset_Y;
                Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, MoveTime,Vector3.up * Offset_Y, gameObject);
                yield return new WaitForSeconds(MoveTime + WaitTime);
            }
        }
        else if (moveType == MoveType.Move_X)
        {
            while (true)
            {
                Offset_X = -Offset_X;
                Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, MoveTime, Vector3.right * Offset_X, gameObject);
                yield return new WaitForSeconds(MoveTime + WaitTime);
            }
        }
        else if (moveType == MoveType.Move_XY)
        {
            while (true)
            {
                if (Move_XY_InitPos == 0)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, MoveTime, Vector3.right * Offset_X, gameObject);
               
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                    
                }
                else if (Move_XY_InitPos == 1)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, MoveTime, Vector3.down * Offset_Y, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                    
                }
                else if (Move_XY_InitPos == 2)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, MoveTime, Vector3.left * Offset_X, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                }
                else if (Move_XY_InitPos == 3)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, MoveTime, Vector3.up * Offset_Y, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                  
                }
                // Wraps to 0 after 3. A value above 3 makes one pass with no move and no wait
                // before wrapping, and a negative value counts up to 0 the same way.
                Move_XY_InitPos++;
                if (Move_XY_InitPos > 3)
                {
                    Move_XY_InitPos = 0;
                }
            }
        }
    }
}
