/*
 * Makes a trap snap when a character-tagged collider enters. It plays a clip chosen by the
 * starting sprite's name and the trap sound. It then disables its collider for 2 seconds before
 * restoring the original sprite and re-enabling the collider.
 */
using UnityEngine;
using System.Collections;

public class MapForestClip : MonoBehaviour 
{
    private tk2dSpriteAnimator clipAni;
    private tk2dSprite clipSprite;
    private string spriteName;

    void Awake()
    {
        clipAni = GetComponent<tk2dSpriteAnimator>();
        clipSprite = GetComponent<tk2dSprite>();
        // Stored so ResetClip can pick the clip and return to this exact sprite afterwards.
        spriteName = clipSprite.CurrentSprite.name;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StartCoroutine("ResetClip");
        }
    }

    IEnumerator ResetClip()
    {
        if (spriteName == "Clip1")
        {
            clipAni.Play("Clip1");
        }
        else
        {
            clipAni.Play("Clip");
        }
        collider.enabled = false;
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["捕鼠器"], transform.position);
        yield return new WaitForSeconds(2f);
        clipSprite.SetSprite(spriteName);
        collider.enabled = true;
    }
}
