/*
 * Plays the sprite animation each time the object is enabled and hands it back through
 * AssembleModel.Despawn one second later.
 */
using UnityEngine;
using System.Collections;

public class DoublemagicEffect : MonoBehaviour
{
    public tk2dSpriteAnimator effect;
    private void OnEnable()
    {
        StartCoroutine("PlayEffect");
    }
    private IEnumerator PlayEffect()
    {
        effect.Play();
        yield return new WaitForSeconds(1);
        AssembleModel.Instance.Despawn(this.transform);
    }
}
