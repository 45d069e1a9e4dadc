/*
 * Slides a stone right while a character-tagged collider is on it. Once the character has been
 * away for 1 second, the stone slides back to its start. Entering again cancels any pending
 * return, so brief exits do not send it back. Only MoveType 0 moves; for other values the
 * coroutines wait one frame and end.
 */
using UnityEngine;
using System.Collections;

public class MoveStone : MonoBehaviour 
{
    public int MoveType;
    private Vector3 InitPos;
    private Vector3 EndPos;
    public float MoveDistance = 2f;
    public float speed = 5f;
   

    void Start()
    {
        InitPos = transform.position;
        if (MoveType == 0)
        {
            EndPos = InitPos + Vector3.right * MoveDistance;
        }
        else
        {
            EndPos = InitPos + Vector3.up * MoveDistance;
        }
        //设置障碍物tag为null,为了主角在上面的时候不能反弹上去
        gameObject.tag = "Untagged";
    }


    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StopCoroutine("CharacterLeaveCountTime");
            StopCoroutine("MoveIn");
            StopCoroutine("MoveBack");
            StartCoroutine("MoveIn");
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StopCoroutine("CharacterLeaveCountTime");
            StartCoroutine("CharacterLeaveCountTime", collider.transform);
        }
    }

    IEnumerator MoveIn()
    {
        if (MoveType == 0)
        {
            // Moves a fixed amount per frame, not per second. With speed 5 and MoveDistance 2 it
            // moves 0.05 a frame and needs about 40 frames.
            while (transform.position.x < EndPos.x)
            {
                yield return 1;
                transform.Translate(Vector3.right * speed * 0.01f);
            }
        }
        else
        {
            yield return 1;
        }
    }

    IEnumerator MoveBack()
    {
        if (MoveType == 0)
        {
            
                while (transform.position.x > InitPos.x)
                {
                    yield return 1;
                    // Returns at 1.5 times the outward step, 0.075 a frame with speed 5.
                    transform.Translate(Vector3.left * speed * 0.015f);
                }
        }
        else
        {
            yield return 1;
        }
        
    }

    IEnumerator CharacterLeaveCountTime(Transform role)
    {
        yield return new WaitForSeconds(1f);
        StopCoroutine("MoveIn");
        StopCoroutine("MoveBack");
        StartCoroutine("MoveBack");
    }



}
