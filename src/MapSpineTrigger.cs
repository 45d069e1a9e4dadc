/*
 * Raises blade traps and lowers them again. TriggerSpine plays the animation named after
 * spinetype, swaps each trap from collider_0 to collider_1, waits TriggerTime, then plays the
 * "_Back" animation and swaps back. Spine_BaoJian handles baoJianSpineNum traps from the arrays
 * one after another; the other types use the single animator and collider pair.
 */
using UnityEngine;
using System.Collections;

public class MapSpineTrigger : MonoBehaviour
{

    public enum SpineType
    {
        Spine_BaoJian,
        Spine_FuTou,
        Spine_JianCi,
    }

    public SpineType spinetype;

    public tk2dSpriteAnimator animator;
    public GameObject collider_0;
    public GameObject collider_1;

    public tk2dSpriteAnimator[] baoJianAnimator;
    public GameObject[] baoJianCollider_0;
    public GameObject[] baoJianCollider_1;

    public int baoJianSpineNum = 1;

    private float TriggerTime = 5f;

    private bool[] isTrigger;

    private bool istrigger;

    void Start()
    {
        GetComponent<BoxCollider>().enabled = false;
        // Clamped at 0, so a negative count gives an empty array. The loops read the arrays up to
        // baoJianSpineNum.
        isTrigger = new bool[Mathf.Max(baoJianSpineNum, 0)];
    }
    #region 刀陷阱
    IEnumerator TriggerSpine()
    {
        if (spinetype == SpineType.Spine_BaoJian)
        {
            for (int i = 0; i < baoJianSpineNum; i++)
            {
                // The flag skips replaying the raise animation for a trap that is already up, but
                // the collider swap still happens.
                if (!isTrigger[i])
                {
                    baoJianAnimator[i].Play(spinetype.ToString());
                    isTrigger[i] = true;
                }
                // This wait staggers the traps: with three traps the last one swaps colliders 0.3
                // seconds after the first.
                yield return new WaitForSeconds(0.1f);
                baoJianCollider_0[i].SetActive(false);
                baoJianCollider_1[i].SetActive(true);
            }
            yield return new WaitForSeconds(TriggerTime);
            for (int i = 0; i < baoJianSpineNum; i++)
            {
                baoJianAnimator[i].Play(spinetype.ToString() + "_Back");
                isTrigger[i] = false;
                yield return new WaitForSeconds(0.1f);
                baoJianCollider_0[i].SetActive(true);
                baoJianCollider_1[i].SetActive(false);
            }
        }
        else
        {
            if (!istrigger)
            {
                animator.Play(spinetype.ToString());
                istrigger = true;
            }
            yield return new WaitForSeconds(0.3f);
            collider_0.SetActive(false);
            collider_1.SetActive(true);
            
            yield return new WaitForSeconds(TriggerTime);
            animator.Play(spinetype.ToString() + "_Back");
            istrigger = false;
            yield return new WaitForSeconds(0.1f);
            collider_0.SetActive(true);
            collider_1.SetActive(false);
        }
    }
    #endregion
}
