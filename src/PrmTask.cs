/*
 * Adds total target, current and progress values, a completion state and a task list to Promotion
 * for subclasses to use. Its own InitData, FreshData and ShowPanel overrides do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class PrmTask : Promotion
{
    protected float totalTargetValue = 0;
    protected float totalCurValue = 0;
    protected float totalProgessValue = 0;
    protected int totalCompleteState = 0;
    protected List<PrmTaskAttribute> taskList = new List<PrmTaskAttribute>();

    protected override void InitData()
    {

    }

    protected override void FreshData()
    {
        
    }

    public override void ShowPanel(bool isShow)
    {
       
    }

    
}
