/*
 * Plays a three-phase sprite animation attached to conjure: EleGate_1 on enable, EleGate_2 once
 * that clip ends, and EleGate_3 after an outside call to OnFinish. OnFinish also detaches the
 * object 0.2 seconds later, and it is destroyed when the last clip stops.
 */
using UnityEngine;

public class EleGate : SkillManager
{
	tk2dSpriteAnimator  anim;
    private bool startEnable, continuedEnable, finishEnable;
    private bool isStart;
    void Awake()
    {
        anim = GetComponent<tk2dSpriteAnimator>();
    }

    void OnEnable()
    {
        startEnable     = true ;
        continuedEnable = false;
        finishEnable    = false;
        isStart = false;
        OnStart();
    }

    void Start()
    {
        
    }


    void Update()
    {
        if (!isStart)
        {
            // Parenting happens on the first Update after each enable, not in OnEnable.
            transform.parent = conjure;
            isStart = true;
        }
        // OnContinued clears startEnable, so the switch to EleGate_2 happens once per enable, and
        // finishEnable blocks it after OnFinish.
        if (!anim.IsPlaying("EleGate_1") && startEnable && !finishEnable )
        {
            OnContinued();
        }

        if (!anim.IsPlaying("EleGate_3") && finishEnable)
        {
            Destroy(gameObject);
        }
    }

    void OnStart()
    {
        anim.Play("EleGate_1");
    }
    void OnContinued()
    {
        continuedEnable = true;
        startEnable     = false;
        anim.Play("EleGate_2");
    }
    public void OnFinish()
    {
        finishEnable = true;
        continuedEnable = false;
        anim.Play("EleGate_3");
        Invoke("FinishDone", 0.2f);
    }

    private void FinishDone()
    {
        transform.parent = null;
    }

    void OnTriggerEnter()
    {

    }
}
