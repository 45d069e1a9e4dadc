/*
 * On each enable, scales the bomb sprite randomly to 70–100% in x and y and plays its animation.
 * After 0.5 seconds it stops the animation and returns the object to the "prefabs" pool.
 */
using UnityEngine;
using System.Collections;

public class ArrowEffect : MonoBehaviour 
{
	public tk2dSprite bombSprite;
	public tk2dSpriteAnimator bombAnim;

	void OnEnable()
	{
		float per = UnityEngine.Random.Range(0.7f, 1f);
		bombSprite.scale = new Vector3(1f * per, 1f * per, 1f);
		bombAnim.Play();
		StartCoroutine("OnPlay");
	}

	private IEnumerator OnPlay()
	{
		yield return new WaitForSeconds(0.5f);
		bombAnim.Stop();
		MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
	}
}
