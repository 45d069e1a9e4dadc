/*
 * Runs a magnet power-up attached under the player. For seven seconds its trigger collects objects
 * tagged star and pulls each one toward the player faster every frame, while two effect sprites
 * pulse in scale. After the collider turns off and 1.5 more seconds pass, or when the player dies,
 * it clears its lists and returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropMagnetic : MonoBehaviour
{
    Character character;                                                    //关联玩家脚本
    Transform characterTrans;                                               //关联玩家的Transform
    public Transform magneticSprite;                                        //吸磁特效脚本
    public Transform magneticSprite2;                                       //吸磁特效脚本2

    List<Transform> starList;                                               //星星列表
    /// <summary>
    /// Parallel to starList: index i holds the pull fraction for star i, so both lists must be
    /// added to and removed from together.
    /// </summary>
    List<float> speeds;                                                     //星星速度值列表

    Vector3 offScale = Vector3.one * 0.027f;                                //特效大小偏移值 610/600*0.027f<==>0.0272

    float propTime = 7f;                                                    //道具持续时间

    void Awake()
    {
        starList = new List<Transform>();
        speeds = new List<float>();
    }

    void OnEnable()
    {
        StartCoroutine("PropTimeCount");
    }

    // Use this for initialization
    void Start()
    {
        // Start runs once per instance, so the death handler is subscribed once even when the
        // pooled object is reused. The parent must carry a Character.
        character = transform.parent.GetComponent<Character>();
        characterTrans = character.transform;
        character.CharacterDeath += RecycleSelf;
    }

    void OnDestroy()
    {
        character.CharacterDeath -= RecycleSelf;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < starList.Count; i++)
        {
            if (starList[i].gameObject.activeSelf)
            {
                // Moves the star by speeds[i] of its remaining gap to the player: 8% on the first
                // frame, then 8.8%, 9.6% and so on.
                starList[i].Translate((characterTrans.position - starList[i].position) * speeds[i]);
                speeds[i] += 0.008f;
            }
            else
            {
                // Stars deactivated elsewhere are dropped from both lists.
                starList.RemoveAt(i);
                speeds.RemoveAt(i);
            }
        }

        ChangeScale(magneticSprite);
        ChangeScale(magneticSprite2);
    }

    void ChangeScale(Transform trans)
    {
        // Shrinks by 0.027 per frame from 1 until x is 0.2 or less (30 steps, ending near 0.19),
        // then snaps back to full size.
        if (trans.localScale.x <= 0.2f)
        {
            trans.localScale = Vector3.one;
        }
        else
        {
            trans.localScale -= offScale;
        }
    }

    IEnumerator PropTimeCount()
    {
        // Stars are gathered only while the collider is on; stars already in the list keep moving
        // through the final 1.5 seconds.
        collider.enabled = true;
        yield return new WaitForSeconds(propTime);
        collider.enabled = false;
        yield return new WaitForSeconds(1.5f);
        //将道具回收入对象池
        RecycleSelf();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("star"))
        {
            starList.Add(collider.transform);
            speeds.Add(0.08f);
        }
    }

    void RecycleSelf()
    {
        starList.Clear();
        speeds.Clear();
        // Stopping coroutines keeps a pending timer from recycling the object a second time after
        // a death-triggered recycle.
        StopAllCoroutines();
        this.Recycle();
    }
}
