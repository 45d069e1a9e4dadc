using UnityEngine;

/// <summary>
/// Returns itself to the pool once the particles have stopped.
/// </summary>
public class ElectrodeEffect : MonoBehaviour
{
    public ParticleSystem ps;

    void OnEnable()
    {
        ps.Play();
    }

    void Update()
    {
        if (!ps.isPlaying)
        {
            AssembleModel.Instance.Despawn(this.transform);
        }
    }
}
