/*
 * Plays a one-shot bird animation chosen by index. Start mirrors or hides the static BirdSprite
 * child. The matching AniN coroutine then runs when the main player enters the trigger or when F
 * is pressed. Each coroutine hops the object, swaps BirdSprite for the BirdAni child, flies it off
 * with tweens and destroys the whole object. The trigger path caches the player's constant
 * velocity in characterSpeed before starting the coroutine, and Ani3 takes its leg durations from
 * that value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyBirdAni : MonoBehaviour
{
    /// <summary>
    /// Sets both the facing chosen in Start and which AniN coroutine runs; coroutines exist for 0
    /// to 3.
    /// </summary>
    public int index;
    private tk2dSprite birdSprite;
    private GameObject birdAni;
    private BoxCollider trigger;
    /// <summary>
    /// The player's speed, captured on trigger entry; Ani3 divides its distances by it to get
    /// durations.
    /// </summary>
    private float characterSpeed;

    void Start()
    {
        
        //Find
        birdSprite = transform.FindChild("BirdSprite").GetComponent<tk2dSprite>();
        birdAni = transform.FindChild("BirdAni").gameObject;
        //调整
        trigger = GetComponent<BoxCollider>();
        // Indexes 0 and 2 get a negative x scale, which mirrors the sprite, and 1 keeps the
        // unmirrored 0.3 scale. Index 3 hides the sprite because Ani3 shows only the animated
        // child.
        if (index == 0)
        {
            birdSprite.transform.localScale = new Vector3(-0.3f, 0.3f, 1f);
        }
        else if (index == 1)
        {
            birdSprite.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        }
        else if (index == 2)
        {
            birdSprite.transform.localScale = new Vector3(-0.3f, 0.3f, 1f);
        }
        else if (index == 3)
        {
            birdSprite.gameObject.SetActive(false);
        }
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
        Debug.Log("OnTriggerEnter:" + collider.gameObject.name);
        if (collider.gameObject.CompareTag("character"))
        {
            // Accepts the main player itself or a direct child of it; colliders deeper in its
            // hierarchy are ignored.
            if (collider.transform == CharacterAttributeOfMainPlayer.instance.mainPlayer || collider.transform.parent == CharacterAttributeOfMainPlayer.instance.mainPlayer)
            {
                characterSpeed = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().characterConstantVelocity;
                Debug.Log("characterVelocity:" + characterSpeed);
                // The trigger is disabled first, so later contacts cannot restart the animation
                // while it runs.
                trigger.enabled = false;
                StartCoroutine("Ani" + index);
            }
        }
    }

    /// <summary>
    /// Makes three hops, each an up tween and a down tween that share x 0.2 and cancel in y. Every
    /// hop therefore moves the bird 0.4 right and back to its height. The pause after each hop
    /// shrinks from 0.2 to 0.1 seconds.
    /// </summary>
    IEnumerator Ani0()
    {
        float jumpTime = 0.05f;
        Vector3 jumpUp = new Vector3(0.2f, 0.2f, 0f);
        Vector3 jumpDown = new Vector3(0.2f, -0.2f, 0f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpUp, gameObject);
        yield return new WaitForSeconds(jumpTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpDown, gameObject);
        yield return new WaitForSeconds(0.2f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpUp, gameObject);
        yield return new WaitForSeconds(jumpTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpDown, gameObject);
        yield return new WaitForSeconds(0.1f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpUp, gameObject);
        yield return new WaitForSeconds(jumpTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpDown, gameObject);
        yield return new WaitForSeconds(0.1f);
        // The static sprite is swapped for the animated child. The object then tilts to 30 degrees
        // and travels 30 right and 15 up over 3 seconds with an OutSine ease.
        birdSprite.gameObject.SetActive(false);
        birdAni.gameObject.SetActive(true);
        Util_zh.DoTweenHandle(mITweenType.RotateTo, DG.Tweening.Ease.Linear, 0.5f, new Vector3(0f, 0f, 30f), gameObject);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutSine, 3f, new Vector3(30f, 15f, 0f), gameObject);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Flips the sprite to the mirrored facing and waits 0.1 seconds. It then makes two hops and
    /// takes off at a 40 degree tilt toward (30, 20).
    /// </summary>
    IEnumerator Ani1()
    {
        float jumpTime = 0.05f;
        Vector3 jumpUp = new Vector3(0.2f, 0.2f, 0f);
        Vector3 jumpDown = new Vector3(0.2f, -0.2f, 0f);
        birdSprite.transform.localScale = new Vector3(-0.3f, 0.3f, 1f);
        yield return new WaitForSeconds(0.1f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpUp, gameObject);
        yield return new WaitForSeconds(jumpTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpDown, gameObject);
        yield return new WaitForSeconds(0.1f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpUp, gameObject);
        yield return new WaitForSeconds(jumpTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpDown, gameObject);
        yield return new WaitForSeconds(0.1f);
        birdSprite.gameObject.SetActive(false);
        birdAni.gameObject.SetActive(true);
        Util_zh.DoTweenHandle(mITweenType.RotateTo, DG.Tweening.Ease.Linear, 0.5f, new Vector3(0f, 0f, 40f), gameObject);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutSine, 3.5f, new Vector3(30f, 20f, 0f), gameObject);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the unmirrored facing for 0.2 seconds, then turns to the mirrored facing. After one
    /// hop it takes off at 45 degrees toward (30, 25) over 2.5 seconds.
    /// </summary>
    IEnumerator Ani2()
    {
        float jumpTime = 0.05f;
        Vector3 jumpUp = new Vector3(0.2f, 0.2f, 0f);
        Vector3 jumpDown = new Vector3(0.2f, -0.2f, 0f);
        birdSprite.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        yield return new WaitForSeconds(0.2f);
        birdSprite.transform.localScale = new Vector3(-0.3f, 0.3f, 1f);
        yield return new WaitForSeconds(0.1f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpUp, gameObject);
        yield return new WaitForSeconds(jumpTime);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, jumpTime, jumpDown, gameObject);
        yield return new WaitForSeconds(0.1f);
        birdSprite.gameObject.SetActive(false);
        birdAni.gameObject.SetActive(true);
        Util_zh.DoTweenHandle(mITweenType.RotateTo, DG.Tweening.Ease.Linear, 0.5f, new Vector3(0f, 0f, 45f), gameObject);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.OutSine, 2.5f, new Vector3(30f, 25f, 0f), gameObject);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    IEnumerator Ani3()
    {
        float jumpTime = 0.05f;
        Vector3 jumpUp = new Vector3(0.2f, 0.2f, 0f);
        Vector3 jumpDown = new Vector3(0.2f, -0.2f, 0f);
        birdSprite.gameObject.SetActive(false);
        birdAni.gameObject.SetActive(true);
        // Durations shrink as speed grows, so the bird keeps pace with the player. With
        // characterSpeed 10 the legs take 1, 0.5 and 0.7 seconds and cover 12, 7 and 20 units of
        // x, which is 12, 14 and about 28.6 units per second.
        float time1 = 10 / characterSpeed;
        float time2 = 5 / characterSpeed;
        float time3 = 7 / characterSpeed;
        // The bird jumps up 5 first and the first leg descends 5, so the glide starts at the
        // original height; the final leg ends 5 above it.
        transform.position += Vector3.up * 5f;
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, time1, new Vector3(12f, -5f, 0f), gameObject);
        yield return new WaitForSeconds(time1);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, time2, new Vector3(7f, 0f, 0f), gameObject);
        yield return new WaitForSeconds(time2);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, DG.Tweening.Ease.Linear, time3, new Vector3(20f, 5f, 0f), gameObject);
        Util_zh.DoTweenHandle(mITweenType.RotateTo, DG.Tweening.Ease.Linear, 0.5f, new Vector3(0f, 0f, 20f), gameObject);
        yield return new WaitForSeconds(time3);
        Destroy(gameObject);
    }
 

}
