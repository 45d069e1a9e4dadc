/*
 * Fills one system mail bar in Start, using the fields MailManagerBase sets right after Spawn. It
 * shows the start date as yyyy.MM.dd, the title, and an icon and "x" amount for each award slot.
 */
using UnityEngine;

public class SysMailBar : MailBarBase
{
    // Use this for initialization
    void Start()
    {
        mailTimeText.text = string.Format("{0:yyyy.MM.dd}", startTime);
        mailTitleText.text = title;

        if (awardList.Count > 0)
        {
            for (int i = 0; i < awardList.Count; i++)
            {
                string temp = null;
                if (awardList[i].awardType == AwardType.coin)
                {
                    temp = "Coin";
                }
                else if (awardList[i].awardType == AwardType.diamond)
                {
                    temp = "Diamond";
                }
                else if (awardList[i].awardType == AwardType.manual)
                {
                    temp = "Manual";
                }
                // Award i goes to child Award_i. temp stays null for any type other than coin,
                // diamond or manual.
                transform.FindChild("AwardPanel/Award_" + i).GetComponent<tk2dSprite>().SetSprite(temp);
                transform.FindChild("AwardPanel/Award_" + i + "/Num").GetComponent<TextMesh>().text = "x" + awardList[i].awardNum.ToString();
            }
        }
        if (awardList.Count > 0)
        {
            for (int i = 0; i < awardList.Count; i++)
            {
                // The slots are enabled only after their sprites are set. Slots past the award
                // count keep their prefab state.
                transform.FindChild("AwardPanel/Award_" + i).gameObject.SetActive(true);
            }
        }
    }
}
