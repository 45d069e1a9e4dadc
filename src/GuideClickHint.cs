/*
 * Pulses two hint sprites in a loop for as long as the coroutine runs: each sprite is reset to
 * 0.15 scale and alpha ColorA, then passed to AlphaTo with ColorA and 0 and tweened to full scale
 * over 0.4 s.
 */
using UnityEngine;
using System.Collections;

public class GuideClickHint : MonoBehaviour {
    public tk2dSprite sprite;
    public tk2dSprite sprite2;

    public float ColorA = 0.4f;
	void Start () {
        StartCoroutine(Change());
	}
    IEnumerator Change()
    {
        while (true)
        {
            sprite.transform.localScale = Vector3.one * 0.15f;
            sprite.color = new Color(1, 1, 1, ColorA);
            Util_zh.AlphaTo(sprite.gameObject, ColorA, 0f, 0.4f);
            Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear, 0.4f, Vector3.one, sprite.gameObject, false);
            yield return new WaitForSeconds(0.2f);
            sprite2.transform.localScale = Vector3.one * 0.15f;
            sprite2.color = new Color(1, 1, 1, ColorA);
            Util_zh.AlphaTo(sprite2.gameObject, ColorA, 0f, 0.4f);
            Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear, 0.4f, Vector3.one, sprite2.gameObject, false);
            // The second sprite starts 0.2 s after the first, and the 0.2 s and 0.8 s waits add up
            // to a 1 s cycle.
            yield return new WaitForSeconds(0.8f);
        }
    }

}
