using UnityEngine;
using System.Collections;

/// <summary>
/// 音效播放：每次播放新建一个带 AudioSource 的物体，非循环的音效播完后销毁，循环的由调用者处理
/// （通常挂到技能物体下随之销毁）。音量乘以设置中的音效音量，设置里关掉音效时静音。
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// 不知道时长的音效（时长为 0）按这个时长处理
	/// </summary>
	private const float DefaultClipLength = 1f;

	private static SoundManager _intance;

	/// <summary>
	/// The manager of the scene; one is made when the scene has none.
	/// </summary>
	public static SoundManager intance
	{
		get
		{
			if (_intance == null)
			{
				_intance = FindObjectOfType<SoundManager>();
				if (_intance == null)
				{
					_intance = new GameObject("SoundManager").AddComponent<SoundManager>();
				}
			}
			return _intance;
		}
	}

	private void Awake()
	{
		_intance = this;
	}

	private void OnDestroy()
	{
		if (_intance == this)
		{
			_intance = null;
		}
	}

	/// <summary>
	/// 在某位置播放音效，返回播放它的物体。delay 秒后开始播放。
	/// </summary>
	public GameObject Play3DAudioClip(AudioClip clip, Vector3 position, float volume = 1f, bool isLoop = false, float delay = 0f)
	{
		GameObject go = CreateSource(clip, volume, isLoop, delay);
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// 播放不分位置的音效（界面、提示音），返回播放它的物体
	/// </summary>
	public GameObject Play2DAudioClip(AudioClip clip, float volume = 1f, bool isLoop = false)
	{
		GameObject go = CreateSource(clip, volume, isLoop, 0f);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	private GameObject CreateSource(AudioClip clip, float volume, bool isLoop, float delay)
	{
		GameObject go = new GameObject("Audio_" + clip.name);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = isLoop;
		source.playOnAwake = false;
		source.volume = volume * SoundVolume;
		source.mute = !SoundOn;
		if (delay > 0f)
		{
			StartCoroutine(PlayDelayed(source, delay));
		}
		else
		{
			source.Play();
		}
		if (!isLoop)
		{
			float length = clip.length > 0f ? clip.length : DefaultClipLength;
			Destroy(go, Mathf.Max(0f, delay) + length);
		}
		return go;
	}

	private IEnumerator PlayDelayed(AudioSource source, float delay)
	{
		yield return new WaitForSeconds(delay);
		// The caller may have destroyed the sound in the meantime.
		if (source != null)
		{
			source.Play();
		}
	}

	/// <summary>
	/// The settings screen keeps these in PlayerPrefs.
	/// </summary>
	private static bool SoundOn
	{
		get
		{
			return bool.Parse(PlayerPrefs.GetString("SoundSetting", "True"));
		}
	}

	private static float SoundVolume
	{
		get { return PlayerPrefs.GetFloat("SoundVolume", .5f); }
	}
}
