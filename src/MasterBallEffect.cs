/*
 * Plays its particle system each time it is enabled and returns itself to the pool once the
 * particles stop.
 */
using UnityEngine;

public class MasterBallEffect : MonoBehaviour {

	public ParticleSystem ps;

	private void OnEnable() {
		ps.Play ();
	}

	void Update () {
		if (!ps.isPlaying)
		{
			AssembleModel.Instance.Despawn(transform, "prefabs");
		}
	}
}
