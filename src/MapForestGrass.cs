/*
 * Fades grass to half opacity while a character-tagged collider is inside it and back to full
 * opacity when it leaves. A slowdown sound plays on entry.
 */
using UnityEngine;
using System.Collections;

public class MapForestGrass : MonoBehaviour 
{
    private Vector4 grassColor;
    private tk2dSprite grassSprite;

    void Awake()
    {
        grassSprite = GetComponent<tk2dSprite>();
        grassColor = Vector4.one;
        gameObject.tag = "Untagged";
        transform.localPosition += new Vector3(0f, 0f, -0.5f);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            // The running fade is stopped before the other starts, so the two never fight over
            // alpha. The new fade continues from whatever alpha grassColor holds.
            StopCoroutine("colorChange");
            StartCoroutine("colorChange", 0.5f);
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["树丛减速声"], transform.position);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StopCoroutine("colorChange");
            StartCoroutine("colorChange", 1);
        }
    }

    IEnumerator colorChange(float colorA)
    {
        if (colorA == 0.5f)
        {
            // Alpha changes by 0.1 per frame, so a fade from 1 down to 0.5 takes about five
            // frames.
            while (grassColor.w > 0.5f)
            {
                grassColor.w -= 0.1f;
                grassSprite.color = grassColor;
                yield return 1;
            }
        }
        else if (colorA == 1)
        {
            while (grassColor.w < 1f)
            {
                grassColor.w += 0.1f;
                grassSprite.color = grassColor;
                yield return 1;
            }
        }
    }
}
