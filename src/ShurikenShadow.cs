/*
 * A pooled shuriken afterimage that resets to 0.3 alpha each time it is enabled. It fades to
 * transparent over 0.15 seconds and then despawns back to the pool.
 */
using UnityEngine;
using System.Collections;

public class ShurikenShadow : MonoBehaviour
{
    tk2dSprite Shadow;

    void Awake()
    {
        Shadow = GetComponent<tk2dSprite>();
    }

    static Color InitColor = new Color(1, 1, 1, 0.3f);

    void OnEnable()
    {
        Shadow.color = InitColor;
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        Util_zh.AlphaTo(Shadow.gameObject, Shadow.color.a, 0, 0.15f);
        yield return new WaitForSeconds(0.15f);
        MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
    }
}
