/*
 * A projectile skill that, once Fire is called, slides left at 35 units per second and returns
 * itself to the "prefabs" pool after covering its flight distance. Along the way it kills any
 * character-tagged collider other than its conjure.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arrow : SkillManager
{
	private float distance = 0f; //飞行距离
	private bool isMove = false;
	private bool isOver = false;

	private float initPos;

	public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam = null)
	{
		base.Init(owner, target, skillParam, extraParam);
		if (extraParam != null)
		{
			// extraParam is the flight distance as text; with no extraParam the default of 200
			// takes about 200 / 35 ≈ 5.7 seconds to cover.
			distance = float.Parse(extraParam);
		}
		else
		{
			distance = 200f;
		}

		isMove = false;
		isOver = false;
	}

	public override void Fire()
	{
		base.Fire();
		isMove = true;

		// Only the x position is recorded, because the arrow moves along x alone.
		initPos = CacheTransform.position.x;
	}

	void Update()
	{
		if (isMove && !isOver)
		{
			CacheTransform.Translate(Vector3.left * 35f * Time.deltaTime);
		}

		if (Mathf.Abs(initPos - CacheTransform.position.x) >= distance && !isOver)
		{
			// isOver is set before Despawn so the arrow stops moving and is despawned only once,
			// even if Update runs again.
			isOver = true;
			MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
		}
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag("character") && conjure != null)
		{
			if (collision.transform != conjure)
			{
				collision.GetComponent<Character>().DeathEvent(DeathStyle.ArrowMagic, conjure, SkillName.Arrowmagic);
			}
		}
	}
}
