/*
 * Runs a questionnaire promotion one question at a time. ReadText parses a text resource into
 * questions, HandleData restores the saved answers, and InitPanel opens the first unanswered
 * question as a PrmQuestionBar, showing the final-award button instead of Next on the last
 * question. Next and final-award clicks both send the sorted chosen options to the server; a
 * success adds coins and, for the last question, shows a bonus award. FreshData repeats the
 * restore and open steps, and when no question is left unanswered the panel shows its completed
 * state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DeviceUtil;

public class PrmQuestion : Promotion
{
    public UIScrollableArea_zh scroll;
    public tk2dSprite awardSpriteThis;
    public TextMesh awardValueThis;
    public tk2dSprite[] awardSpriteTotal;
    public TextMesh[] awardValueTotal;
    public tk2dUIItem NextBtn;
    public tk2dUIItem GetAllAwardBtn;
    public Transform completeSprite;
    public Transform introduction;
    private string InfoText;
    public Transform PrmQuestionBarContent;
    public PrmQuestionBar PrmQuestionBarPre;
    private PrmQuestionBar PrmQuestionBarLast;
    /// <summary>
    /// Parsed questions in file order; a question's position here is the index sent to the server
    /// and matched against answerArr.
    /// </summary>
    private List<prmQuestionItem> prmQuestionItemList = new List<prmQuestionItem>();
    /// <summary>
    /// Index of the open question, or -1 when all are answered; InitPanel relies on the -1 start
    /// value.
    /// </summary>
    public int curIndex = -1;
    private int questionTotalNum;
    /// <summary>
    /// Saved answers, one slot per question; a null or empty slot means unanswered.
    /// </summary>
    private string[] answerArr;
    
    public static  PrmQuestion instance;
    void Awake()
    {
        instance = this;

        // The question bar pool is created here, before any Spawn.
        PrmQuestionBarPre.CreatePool();
    }

    void OnEnable()
    {
        NextBtn.OnClick += NextBtnClick;
        GetAllAwardBtn.OnClick += GetAllAwardBtnClick;
    }


    void OnDisable()
    {
        NextBtn.OnClick -= NextBtnClick;
        GetAllAwardBtn.OnClick -= GetAllAwardBtnClick;
    }

    void ReadText()
    {
        InfoText = ((TextAsset)Resources.Load("Data/Promotion/question")).text;

        // Questions are separated by blank lines; within one question, the first line is the title
        // and each further line is an option.
        string[] questionItemArr = InfoText.Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < questionItemArr.Length; i++)
        {
            string[] oneQuestion = questionItemArr[i].Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            prmQuestionItem prmQuestionItemTmp = new prmQuestionItem();
            prmQuestionItemTmp.optionList = new List<string>();

            for (int j = 0; j < oneQuestion.Length; j++)
            {
                prmQuestionItemTmp.index = i;
                if (j == 0)
                {
                    prmQuestionItemTmp.title = oneQuestion[j];
                    // The number in full-width parentheses in the title sets how many options may
                    // be chosen; with no digits there, GetNumberInt falls back to 1.
                    string questionNum = Between(oneQuestion[j], "（", "）");
                    prmQuestionItemTmp.maxAnswerNum = GetNumberInt(questionNum);
                }
                else
                {
                    prmQuestionItemTmp.optionList.Add(oneQuestion[j]);
                }
            }
            prmQuestionItemList.Add(prmQuestionItemTmp);
        }
        questionTotalNum = prmQuestionItemList.Count;
    }


    protected override void InitData()
    {
        ReadText();
        HandleData();
    }

    private void HandleData()
    {
        string answerCurValue = userDataDic["answerArr"] as string;
        if (answerCurValue != string.Empty)
        {
            string[] answerCurArr = answerCurValue.Split(',');
            // A saved list whose length does not match the question count is discarded, so every
            // question counts as unanswered.
            if (answerCurArr.Length != questionTotalNum)
            {
                answerArr = new string[questionTotalNum];
            }
            else
            {
                answerArr = answerCurArr;
            }
        }
        else
        {
            answerArr = new string[questionTotalNum];
        }

        InitPanel();
    }

    private void InitPanel()
    {

        // Opens only the first unanswered question, e.g. with slots 0 and 1 filled and slot 2
        // empty, question 2 opens.
        for (int i = 0; i < answerArr.Length; i++)
        {
            if (answerArr[i] == null || answerArr[i] == string.Empty)
            {
                curIndex = i;
                CreatePrmQuestionBar(curIndex);
                // On the last question, the Next button is swapped for the final-award button.
                if (curIndex >= prmQuestionItemList.Count - 1)
                {
                    NextBtn.gameObject.SetActive(false);
                    GetAllAwardBtn.gameObject.SetActive(true);
                }

                break;
            }
        }

        if (curIndex == -1)
        {
            ShowComplete();
        }
        else
        {
            // CompleteNum is 1 while a question is waiting and 0 once all are done.
            CompleteNum = 1;
        }
    }

    //刷新题目
    protected override void FreshData()
    {
        // Reset first, because the check below treats -1 as all answered.
        curIndex = -1;
        string answerCurValue = userDataDic["answerArr"] as string;
        if (answerCurValue != string.Empty)
        {
            string[] answerCurArr = answerCurValue.Split(',');
            
            if (answerCurArr.Length != questionTotalNum)
            {
                answerArr = new string[questionTotalNum];
            }
            else
            {
                answerArr = answerCurArr;
            }
        }
        else
        {
            answerArr = new string[questionTotalNum];
        }

        for (int i = 0; i < answerArr.Length; i++)
        {
            if (answerArr[i] == null || answerArr[i] == string.Empty)
            {
                curIndex = i;
                CreatePrmQuestionBar(curIndex);
                if (curIndex >= prmQuestionItemList.Count - 1)
                {
                    NextBtn.gameObject.SetActive(false);
                    GetAllAwardBtn.gameObject.SetActive(true);
                }

                break;
            }
        }

        if (curIndex == -1)
        {
            ShowComplete();
        }
        else
        {
            CompleteNum = 1;
        }
    }

    //根据题目创建界面
    void CreatePrmQuestionBar(int index)
    {
        // Only one question bar exists at a time; the previous one is destroyed before the next is
        // spawned.
        if (PrmQuestionBarLast != null)
        {
            Destroy(PrmQuestionBarLast.gameObject);
        }

        PrmQuestionBarLast = PrmQuestionBarPre.Spawn();
        PrmQuestionBarLast.transform.SetParent(PrmQuestionBarContent);
        PrmQuestionBarLast.transform.localScale = Vector3.one;
        PrmQuestionBarLast.transform.localPosition = Vector3.zero;
        PrmQuestionBarLast.SetQuestion(prmQuestionItemList[index]);
        // Scroll back to the top for the new question.
        scroll.Value = 0;
        // Short questions need no scrolling; a totalHeight of 2.5, for example, gives a content
        // length of 1.6.
        if (PrmQuestionBarLast.totalHeight < 1.9f)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = PrmQuestionBarLast.totalHeight - 0.9f;
        }
    }

    void NextBtnClick()
    {
        // At least one option must be chosen before anything is sent.
        if (PrmQuestionBarLast.answerList.Count <= 0)
        {
            UIHintManager.instance.CreateHint("还没有选择任何选项哦！",
                new Vector3(1.2f, 2.1f, -5f), Space.World);
            return;
        }
        SaveData(curIndex);
    }

    void SaveData(int index)
    {
        string optionStr = string.Empty;
        // Sorting makes the answer string independent of click order: choosing options 2 then 0
        // sends 0+2.
        PrmQuestionBarLast.answerList.Sort();
        for (int i = 0; i < PrmQuestionBarLast.answerList.Count; i++)
        {
            if (i == 0)
            {
                optionStr += PrmQuestionBarLast.answerList[i];
            }
            else
            {
                optionStr = optionStr + '+' + PrmQuestionBarLast.answerList[i];
            }
        }
        // The request is 4, the promotion id, the question index and the options joined by colons;
        // the index string is handed to ReqEvent along with the callback.
        SvrEventReceiver.ReqEvent("4:" + prmID + ":" + index + ":" + optionStr, SaveDataCallBack, index.ToString());
    }

    void SaveDataCallBack(int flag, string param)
    {
        if (flag == 1)
        {
            // On success, 200 coins are added locally and a hint is shown.
            AccountInformation.Instance.Coin += 200;
            UIHintManager.instance.CreateHint("奖励领取成功！",
                new Vector3(1.2f, 2.1f, -5f), Space.World);
            // When the parsed param is the last question's index or higher, a bonus of 3000 coins
            // and 15 diamonds is also shown.
            if (int.Parse(param) >= answerArr.Length - 1)
            {
                Award awardTmpCoin;
                awardTmpCoin = new Award();
                awardTmpCoin.awardType = AwardType.coin;
                awardTmpCoin.awardNum = 3000;

                Award awardTmpDiamond;
                awardTmpDiamond = new Award();
                awardTmpDiamond.awardType = AwardType.diamond;
                awardTmpDiamond.awardNum = 15;


                List<Award> awardTmp = new List<Award>();
                awardTmp.Add(awardTmpCoin);
                awardTmp.Add(awardTmpDiamond);
                GetAwardManager.instance.ShowAward(awardTmp, true);
            }
        }
        else if (flag == 0)
        {
            UIHintManager.instance.CreateHint("数据有误！");
        }
    }

    /// <summary>
    /// Same check and save as Next; only the button differs, and this one is shown on the last
    /// question.
    /// </summary>
    void GetAllAwardBtnClick()
    {
        if (PrmQuestionBarLast.answerList.Count <= 0)
        {
            UIHintManager.instance.CreateHint("还没有选择任何选项哦！",
                new Vector3(1.2f, 2.1f, -5f), Space.World);
            return;
        }
        SaveData(curIndex);
    }


    void ShowComplete()
    {
        if (PrmQuestionBarLast != null)
        {
            Destroy(PrmQuestionBarLast.gameObject);
        }
        NextBtn.gameObject.SetActive(false);
        GetAllAwardBtn.gameObject.SetActive(false);
        // Shows the completed sprite in place of the introduction after both buttons are hidden.
        completeSprite.renderer.enabled = true;
        introduction.renderer.enabled = false;
        CompleteNum = 0;
    }

    public override void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            transform.localPosition = Vector3.zero;   
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }

    public static string Between(string str, string leftstr, string rightstr)
    {
        // Returns the text between the first leftstr and the next rightstr after it, e.g.
        // "Pick（3）" with full-width parentheses gives "3".
        int start = str.IndexOf(leftstr) + leftstr.Length;
        string result = str.Substring(start, str.IndexOf(rightstr, start) - start);

        return result;
    }

    public static int GetNumberInt(string str)
    {
        // Returns 1 for empty input, or when no digits remain after filtering.
        int result = 1;
        // Characters other than digits and '.' are removed first, so "up to 3" becomes "3" and
        // parses to 3.
        if (str != string.Empty)
        {
            // 过滤掉所有的非数字字符
            str = System.Text.RegularExpressions.Regex.Replace(str, @"[^\d.\d]", "");
            // 使用正则表达式判断该字符串是否为数字
            if (System.Text.RegularExpressions.Regex.IsMatch(str, @"\d+(\.\d+)?"))
            {
                result = int.Parse(str);
            }
        }
        return result;
    }
}
