/*
 * Displays one question with its options and records which options are selected. SetQuestion lays
 * out the wrapped title and spawns one PrmQuestionOption per option, giving each its index and a
 * reference back to this bar. Option clicks come back through BtnClick, which keeps answerList in
 * step with the options' isSelect flags under single- or multi-choice rules. PrmQuestion reads
 * totalHeight for scrolling and answerList when saving.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DeviceUtil;

public class PrmQuestionBar : MonoBehaviour {

    private string title;
    public TextMesh titleText;
    private List<string> options;
    public float totalHeight;
    private int maxAnswerNum;
    public int index;
    private bool isMultiSelect; 

    public Transform optionContent;
    public PrmQuestionOption prmQuestionOptionPre;
    private PrmQuestionOption prmQuestionOptionTmp;
    /// <summary>
    /// Indices of chosen options without duplicates; their order follows the clicks, and
    /// PrmQuestion sorts them before saving.
    /// </summary>
    public List<int> answerList = new List<int>();
    private List<PrmQuestionOption> prmQuestionOptionList = new List<PrmQuestionOption>();

    private Vector3 initPos = new Vector3(0,0.5f,0);
    private float offset = 0.4f;

    
    void Awake()
    {
        // Creates the option pool before SetQuestion spawns from it.
        prmQuestionOptionPre.CreatePool();
    }

    public void SetQuestion(prmQuestionItem item)
    {
        title = item.title;
        options = item.optionList;
        maxAnswerNum = item.maxAnswerNum;
        isMultiSelect = maxAnswerNum > 1;
        int line = Util_zh.TextOfLine(titleText, title, 580);
        titleText.text = Util_zh.TextOfNewline(titleText, title, 580);
        
        // Height is 0.25 per title line plus 0.4 per option, e.g. two lines and four options give
        // 2.1.
        totalHeight = 0.25f * line + 0.4f * options.Count;

        // Options start lower as the title wraps: two lines put the first option at y 0.25, and
        // later ones follow 0.4 apart.
        initPos = Vector3.up * (0.75f - 0.25f * line);
        CreateOption();
    }

    private void CreateOption()
    {
        for (int i = 0; i < options.Count; i++)
        {
            prmQuestionOptionTmp = prmQuestionOptionPre.Spawn();
            prmQuestionOptionTmp.transform.SetParent(optionContent);
            prmQuestionOptionTmp.transform.localScale = Vector3.one;
            prmQuestionOptionTmp.transform.localPosition = initPos + offset * i * Vector3.down;
            prmQuestionOptionTmp.optionStr = options[i];
            prmQuestionOptionTmp.index = i;
            prmQuestionOptionTmp.SetParentBar(this);
            prmQuestionOptionList.Add(prmQuestionOptionTmp);

        }
    }

    public void BtnClick(int index,bool curSelect)
    {
        if (!isMultiSelect)
        {
            // curSelect is the option's state before the click; clicking the already chosen option
            // in single-choice mode changes nothing.
            if (curSelect) { return; }
            for (int i = 0; i < prmQuestionOptionList.Count;i++ )
            {
                if (index == i)
                {
                    prmQuestionOptionList[i].isSelect = true;
                    answerList.Clear();
                    answerList.Add(i);
                }
                else
                {
                    prmQuestionOptionList[i].isSelect = false;
                }
            }
        }
        else
        {
            // A new selection is refused once maxAnswerNum options are chosen; deselecting is
            // always allowed.
            if (!curSelect && answerList.Count >= maxAnswerNum)  {  return; }

            prmQuestionOptionList[index].isSelect = !curSelect;
            if (!curSelect)
            {
                if (!answerList.Contains(index))
                {
                    answerList.Add(index);
                }
            }
            else
            {
                if (answerList.Contains(index))
                {
                    answerList.Remove(index);
                }
            }
        }

    }
}
