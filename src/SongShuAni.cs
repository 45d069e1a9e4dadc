/*
 * Plays a squirrel run-off when the main player enters the trigger or F is pressed. The QiPao GAF
 * clip plays first, then is swapped for BenPao, and the object travels 20 units right before being
 * destroyed. The player's constant velocity, cached on trigger entry, sets both the clip frame
 * rate and the travel time.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;

public class SongShuAni : MonoBehaviour
{
    public int index;
    private Transform qiPao;
    private GAFMovieClip qiPaoAni;
    private Transform benPao;
    private GAFMovieClip benPaoAni;
    private BoxCollider trigger;
    private float characterSpeed;

    void Start()
    {
        qiPao = transform.FindChild("QiPao");
        qiPaoAni = qiPao.GetComponent<GAFMovieClip>();
        benPao = transform.FindChild("BenPao");
        benPaoAni = benPao.GetComponent<GAFMovieClip>();
        trigger = GetComponent<BoxCollider>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            StartCoroutine("Ani" + index);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            if (collider.transform == CharacterAttributeOfMainPlayer.instance.mainPlayer || collider.transform.parent == CharacterAttributeOfMainPlayer.instance.mainPlayer)
            {
                characterSpeed = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().characterConstantVelocity;
                trigger.enabled = false;
                StartCoroutine("Ani" + index);
            }
        }
    }

    IEnumerator Ani0()
    {
        float jumpTime = 0.05f;
        Vector3 jumpUp = new Vector3(0.2f, 0.2f, 0f);
        Vector3 jumpDown = new Vector3(0.2f, -0.2f, 0f);
        // The negative x scale mirrors both clips, and their size stays at 0.003.
        qiPao.localScale = new Vector3(-0.003f, 0.003f, 0.003f);
        benPao.localScale = new Vector3(-0.003f, 0.003f, 0.003f);
        // The frame rate scales with speed and is cut to a whole number: speed 10 gives 80 frames
        // per second.
        qiPaoAni.settings.targetFPS = (uint)(characterSpeed * 8f);
        benPaoAni.settings.targetFPS = (uint)(characterSpeed * 8f);
        yield return new WaitForSeconds(0.1f);
        qiPaoAni.play();
        yield return new WaitForSeconds(0.1f);
        qiPao.gameObject.SetActive(false);
        benPao.gameObject.SetActive(true);
        // The run takes 11 / speed seconds, so speed 10 gives 1.1 seconds for 20 units, about 18.2
        // units per second.
        float time = 11 / characterSpeed;
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, time, new Vector3(20f, 0f, 0f), gameObject);
       
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

}
