/*
 * Plays UI sound effects through one shared AudioSource, reached via the static instance.
 * PlaySound checks the sound setting on each call and plays the clip as a one-shot at the chosen
 * volume, so overlapping sounds do not cut each other off. Every named method passes its own
 * inspector-assigned clip.
 */
using UnityEngine;

public class UISoundMgr : MonoBehaviour 
{
	public static UISoundMgr instance;
	
	public AudioSource audioSrc;
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
	}

	public void PlaySound(AudioClip clip)
	{
		if (SettingSenceManager.instance.isSoundOn)
		{
			audioSrc.PlayOneShot(clip, SettingSenceManager.instance.soundVolume);
		}
	}


	public AudioClip btnClip;
	public void PlayerBtnSound()
	{
		PlaySound(btnClip);
	}
	

	
	public AudioClip upGradeClip;
	public void PlayerUpGradeSound()
	{
		PlaySound(upGradeClip);
	}
	
	
	public AudioClip newHintClip;
	public void PlayNewHintSound()
	{
		PlaySound(newHintClip);
	}

	public AudioClip petHatchClip;
	public void PlayPetHatchSound()
	{
		PlaySound(petHatchClip);
	}
	
	public AudioClip openBoxClip;
	public void PlayOpenBoxSound()
	{
		PlaySound(openBoxClip);
	}
	
	public AudioClip buyThingsClip;
	public void PlayBuyThingsSound()
	{
		PlaySound(buyThingsClip);
	}
	
	
	public AudioClip MatchSuccessClip;
	public void PlayMatchSuccessSound()
	{
		PlaySound(MatchSuccessClip);
	}
}
