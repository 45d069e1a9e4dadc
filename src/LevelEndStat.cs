/*
 * Shows the end-of-level result screen. OnEnd counts the completed objectives into starNum, and
 * StatResult stores the match figures and starts StatData. StatData treats the level as won when
 * at least one star was earned and the rank is 3 or better, then runs either the success or the
 * failure coroutine. Each result coroutine waits four seconds before fading its panels in. Every
 * result button returns to the loading scene through CameraMove_zh.Quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LevelEndStat : MonoBehaviour {
	#region 成员属性
	private GameObject Panel;
	//统计当局游戏，用于调试的值
	private int rankValue = 1;
	private int killValue;
	private int deathValue;
	private float gameTime;
	private int getStarValue;
	//比赛结果的图片
	public tk2dSprite GameResult;
	//结果、七彩星图片
	public Transform[] StarSpriteTrans;
	public Transform starPanel;
	public tk2dSprite[] StarSprite;
	public ParticleSystem resultPanelBGParticle;
	public ParticleSystem starParticlePre;
	private ParticleSystem starParticleObj;
	public Transform btnPanel;
	private float expValue;
	private float coinValue;
	
	public tk2dSprite RankNumSprite;
	public tk2dSprite SuccessfulTextSprite;
	public tk2dSprite LineSprite;
	public tk2dSprite DownLineSprite;

	private int starNum;
	private bool isShowStar;
	
	private tk2dSlicedSprite PanelBGSprite;

	private CheckPointData checkPointData;

	private MainCompetitionType mainCompetitionType;
	private List<MinorCompetitionType> minorCompetitionType;
	//挑战成功标志
	private bool isSuccessful;
	public GameObject FailedPanel;
	public GameObject FailedCup;
	public Transform FailedBtnPanel;

	//结算按钮
	public tk2dUIItem[] resultBtn;

	public static LevelEndStat instance;
	#endregion

	void Awake()
	{
		instance = this;
		ObjectPoolExtensions.CreatePool<ParticleSystem>(starParticlePre);
		Panel = base.transform.FindChild("Panel").gameObject;
		PanelBGSprite = Panel.transform.FindChild("BG").GetComponent<tk2dSlicedSprite>();
	}

	void OnEnable()
	{
		for(int i = 0 ; i < resultBtn.Length ; i++)
		{
			resultBtn[i].OnDownUIItem += ResultBtnClick;
		}
	}

	void OnDisable()
	{
		for(int i = 0 ; i < resultBtn.Length ; i++)
		{
			resultBtn[i].OnDownUIItem -= ResultBtnClick;
		}
	}

	public void OnEnd(bool[] isComplete)
	{
		// starNum is never reset here, so calling OnEnd again adds to the earlier count; for
		// example {true, false, true} adds 2.
		for(int i = 0 ; i < isComplete.Length ; i++)
		{
			if(isComplete[i])
			    starNum++;

		}
	}

	public void StatResult(int rank,int starNumber,int killNum,int deathNum,float time,int skillcount,int mountCount)
	{
		rankValue = rank;
		getStarValue = starNumber;
		killValue = killNum;
		deathValue = deathNum;
		gameTime = time;
		StartCoroutine(StatData());
	}
	
	IEnumerator StatData()
	{
		// Waits one frame before reading the check point data and deciding the outcome.
		yield return 1;
		checkPointData = TaskShowManager.instance.checkPointData;
		// For example, 2 stars at rank 3 counts as success, while rank 4 or zero stars counts as
		// failure.
		if(starNum == 0 || rankValue >= 4)
			isSuccessful = false;
		else
			isSuccessful = true;
		if(isSuccessful)
			StartCoroutine("ShowSuccessfulGrade");
		else
		{
			StartCoroutine("ShowFailedGrade");
		}
		TaskShowManager.instance.HideTaskProgress();
	}
	
	IEnumerator ShowSuccessfulGrade()
	{
		yield return new WaitForSeconds(4.0f);
		StatResultManager.instance.progress.gameObject.SetActive(false);
		Panel.SetActive(true);

			//成功挑战
			Util_zh.AlphaTo(PanelBGSprite.gameObject,0f,0.6f,0.5f);

			yield return new WaitForSeconds(0.4f);
			starPanel.gameObject.SetActive(true);
			resultPanelBGParticle.Play();
			RankNumSprite.SetSprite("Rank_" + rankValue.ToString());
			Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.OutBack,0.3f,Vector3.one, starPanel.gameObject,false,0);
			yield return new WaitForSeconds(0.3f);

			// At most three stars are shown, so StarSprite and StarSpriteTrans need at least three
			// entries.
			if(starNum > 3)
				starNum = 3;

			StartCoroutine("ShowStar",starNum);
			// The wait scales with the star count so the text appears after the last star starts:
			// 3 stars wait 0.9 seconds.
			yield return new WaitForSeconds(0.3f * starNum);
			
			Util_zh.AlphaTo(SuccessfulTextSprite.gameObject , 0f , 1f , 0.3f);
			Util_zh.AlphaTo(LineSprite.gameObject , 0f , 1f , 0.3f);

			Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.InBack,0.5f,Vector3.one, SuccessfulTextSprite.gameObject,false,0);
			yield return new WaitForSeconds(0.7f);
			Util_zh.DoTweenHandle(mITweenType.MoveAdd,Ease.OutBack,0.3f,Vector3.left * 3f, btnPanel.gameObject,false,0);
	}
	
	IEnumerator ShowFailedGrade()
	{
		yield return new WaitForSeconds(4.0f);
		StatResultManager.instance.progress.gameObject.SetActive(false);
		
		Util_zh.AlphaTo(PanelBGSprite.gameObject,0f,0.6f,0.5f);
		Panel.SetActive(true);
		FailedPanel.SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		
		Util_zh.AlphaTo(FailedCup.gameObject , 0f , 1f , 0.3f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.OutBack,0.3f,Vector3.one, FailedCup.gameObject,false,0);
		yield return new WaitForSeconds(0.2f);
		Util_zh.DoTweenHandle(mITweenType.MoveAdd,Ease.OutBack,0.3f,Vector3.left * 3f, FailedBtnPanel.gameObject,false,0);
		
	}
	
	IEnumerator ShowStar(int StarNum)
	{
		isShowStar = true;

		yield return 1;
		
		// Each star fades in, then moves and scales to its slot's local transform, with 0.25
		// seconds between stars. Each star also gets its own particle coroutine.
		for(int i= 0;i < StarNum;i++)
		{
			StarSprite[i].renderer.enabled = true;
			Util_zh.AlphaTo(StarSprite[i].gameObject,0f,1f,0.15f);
			Util_zh.DoTweenHandle(mITweenType.MoveTo, Ease.InBack, 0.4f, StarSpriteTrans[i].localPosition, StarSprite[i].gameObject,true,0);
			Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.InBack,0.4f, StarSpriteTrans[i].localScale, StarSprite[i].gameObject,false,0);
			StartCoroutine("CreateStarEffect",i);
			yield return new WaitForSeconds(0.25f);
		}
		
	}

	IEnumerator CreateStarEffect(int index)
	{
		// The 0.4-second delay matches the move and scale tweens, so the particle and shake happen
		// as the star lands.
		yield return new WaitForSeconds(0.4f);
		
		// The particle comes from the pool created in Awake and is parented to the star slot,
		// slightly in front of it.
		starParticleObj = starParticlePre.Spawn();
		starParticleObj.transform.SetParent(StarSpriteTrans[index]);
		starParticleObj.transform.localPosition = Vector3.back * 0.1f;
		
		Hashtable args = new Hashtable();
		args.Add("easeType",iTween.EaseType.easeInExpo);
		args.Add("time",0.2f);
		args.Add("amount",(Vector3.one*0.1f));
		// Shakes the whole result object, not just the star.
		iTween.ShakePosition(gameObject,args);
	}
	
	private void ResultBtnClick(tk2dUIItem btn)
	{
		CameraMove_zh.Instance.Quit();
	}
}
