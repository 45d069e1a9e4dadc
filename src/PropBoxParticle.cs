/*
 * Plays a one-shot box effect each time the pooled object is enabled, then returns it to the pool.
 * The pentagram particle is moved back to its Awake position and stopped after one second. The
 * object's own particle system stops one second later, and the object despawns.
 */
using UnityEngine;
using System.Collections;

public class PropBoxParticle : MonoBehaviour
{
    Vector3[] paths;
    public ParticleSystem PentagramParticle;

    Vector3 InitPos;

    bool sourceEnable = false;
    public bool SourceEnable
    {
        set { sourceEnable = value; }
        get { return sourceEnable; }
    }

    void Awake()
    {
        // Captured once so that every reuse restarts the effect from the same world position.
        InitPos = PentagramParticle.transform.position;
    }

    void OnEnable()
    {
        PentagramParticle.transform.position = InitPos;
        particleSystem.Play();
        StartCoroutine(DestroySelf());
        SourceEnable = true;
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(1.0f);
        PentagramParticle.Stop();
        yield return new WaitForSeconds(1.0f);
        particleSystem.Stop();
        MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
    }
}
