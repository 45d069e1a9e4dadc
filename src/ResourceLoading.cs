/*
 * Lazily builds one shared cache of sound clips and effect prefabs, keyed by the names in two
 * fixed arrays. GetInstance creates the cache and runs Setup on first use. Setup clears both
 * dictionaries and loads every name again, so calling it later refreshes the cache.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比赛用的音效和特效资源缓存：音效在 Resources/Sound 下，特效在 Resources/Effect 下，按名字取。
/// 第一次 GetInstance 时载入。
/// </summary>
public class ResourceLoading
{
	private static readonly string[] AudioClipNames = new string[]
	{
		"BeepSound", "GetProp", "GetStar1", "GetStar2", "GetStar3", "GetStar4", "GetStar5", "GetStar6", "get_item",
		"捕鼠器", "树丛减速声", "Spring", "MonsterBreak", "击杀1",
		"SpeedBoost", "Pepper", "Boomerang", "Brick", "BrutalImpactOn", "BrutalImpactIdle",
		"LandMineDrop", "Boom_1", "Boom_2", "Wave", "Fist",
	};

	private static readonly string[] SpecialEffectNames = new string[]
	{
		"HitLight",
	};

	private static ResourceLoading mInstance;

	public Dictionary<string, AudioClip> audioClip = new Dictionary<string, AudioClip>();

	public Dictionary<string, GameObject> specialEffects = new Dictionary<string, GameObject>();

	public static ResourceLoading GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new ResourceLoading();
			mInstance.Setup();
		}
		return mInstance;
	}

	/// <summary>
	/// (重新)载入全部资源
	/// </summary>
	public void Setup()
	{
		audioClip.Clear();
		for (int i = 0; i < AudioClipNames.Length; i++)
		{
			// Every name gets a key even when Resources.Load finds nothing; in that case the value
			// is null.
			audioClip[AudioClipNames[i]] = Resources.Load("Sound/" + AudioClipNames[i], typeof(AudioClip)) as AudioClip;
		}
		specialEffects.Clear();
		for (int i = 0; i < SpecialEffectNames.Length; i++)
		{
			// Effects load without a type filter, and the as-cast keeps only a GameObject asset;
			// anything else is stored as null.
			specialEffects[SpecialEffectNames[i]] = Resources.Load("Effect/" + SpecialEffectNames[i]) as GameObject;
		}
	}
}
