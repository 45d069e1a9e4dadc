/*
 * A pooled star effect that plays its particle system when enabled. One second later it stops the
 * system and despawns itself back to the pool.
 */
using UnityEngine;
using System.Collections;

public class PropStarParticle : MonoBehaviour {
    bool sourceEnable = true;
    public bool SourceEnable
    {
        set { sourceEnable = value; }
        get { return sourceEnable; }
    }

	void OnEnable()
    {
        particleSystem.Play();
        StartCoroutine("DestroySelf");
        SourceEnable = true;
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(1.0f);
        particleSystem.Stop();
       MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
    }
}
