/*
 * Runs the race start sequence and raises race events for subscribers. OnReadyRun raises HandOpen
 * and then ReadyRun, shows the countdown sprite and starts WaitStart, which beeps three times and
 * then raises StartRun; GameStart raises StartRun at once. OnEnd and OnForceToEnd raise their
 * events and hide the go sign, and TriggerDeath passes a racer's death on to DeathSelf listeners.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour {
    
    public delegate void CharacterEvent(Transform value, Vector3 distance, float range, DeathStyle deathStyle, SkillName skillName);
    public delegate void GameEvent();

    public event GameEvent StartRun;
    public event GameEvent EndRun;
    public event GameEvent ForceToEnd;
    public event GameEvent ReadyRun;
    public event GameEvent HandOpen;
    public event CharacterEvent DeathSelf;

    public static GameManager intance;
    public GameObject sign;
    public LWFPlayerAnimatedSprite timeFont;
    public GameObject mainCamera;
    public CharacterRagdoll[] characterRagdoll;

	private void Awake()
    {
        intance = this;
        iTween.MoveAdd(this.gameObject,iTween.Hash("x",1,"time",0.1f));
	}

    /// <summary>
    /// 初始化
    /// </summary>
    public void Setup()
    {
    }

    private void Start()
    {
        // Both references are checked because either may be unassigned; the sign stays hidden
        // until OnGO.
        if (timeFont != null && sign != null)
        {
            timeFont.Stop();
            sign.SetActive(false);
        }
    }

    /// <summary>
    /// 开始倒计时动作
    /// </summary>
    private void TriggerReadyRun()
    {
        if (ReadyRun != null)
        {
            ReadyRun();
        }
        StartCoroutine("WaitStart");

        if (timeFont != null)
        {
            timeFont.transform.position = Vector3.zero + new Vector3(0, 1, 0);
            timeFont.Play();
            //延时显现go！
            Invoke("OnGO", 0.02f);
        }
    }

    void OnGO()
    {
        sign.SetActive(true);
    }


    /// <summary>
    /// 出发点准备动作
    /// </summary>
    public void OnReadyRun()
    {
        if (HandOpen != null)
        {
            HandOpen();
        }
        TriggerReadyRun();
    }


    /// <summary>
    /// 正常结束比赛
    /// </summary>
    public void OnEnd()
    {
        // The sign is hidden only when EndRun has a listener.
        if (EndRun != null)
        {
            EndRun();
            sign.SetActive(false);
        }
    }

    /// <summary>
    /// 强制结束比赛
    /// </summary>
    public void OnForceToEnd()
    {
        if (ForceToEnd != null)
        {
            ForceToEnd();
            sign.SetActive(false);
        }
    }


    /// <summary>
    /// 触发死亡
    /// </summary>
    /// <param name="value"></param>
    public void TriggerDeath(Transform value, Vector3 distance, float range, DeathStyle deathStyle, SkillName skillName)
    {
        if (DeathSelf != null)
        {
            DeathSelf(value, distance, range, deathStyle, skillName);
        }
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitStart()
    {
        // Each of the 3 rounds waits 0.2 s, beeps, then waits 0.75 s, so StartRun fires about 2.85
        // s after the countdown begins.
        int n = 3;
        while (n > 0)
        {
            n--;
            yield return new WaitForSeconds(0.2f);
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["BeepSound"], 0.7f, false);
            yield return new WaitForSeconds(0.75f);
        }
        StartRun();

        yield return new WaitForSeconds(0.2f);
        if (timeFont != null)
        {
            // Destroy on a component removes only the sprite component, not its GameObject.
            Destroy(timeFont);
        }
    }

    void Updata()//back
    {
        if(Input.GetKey(KeyCode.Home))
        {
            Application.Quit();
        }
    }

    #region
    //接受事件
    public void GameStart()
    {
        // Raises StartRun directly, without the countdown.
        StartRun();
    }
    #endregion

}
