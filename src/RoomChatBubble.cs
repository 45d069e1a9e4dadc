/*
 * Shows one chat message as a bubble that scales in, stays two seconds, fades and destroys itself.
 * SetBubble sets the sorting orders, and JudgeStr then decodes a special prefix or wraps plain
 * text. JudgeStr sets textLineNum and bubbleTextWidth, and SetBubble sizes the sliced background
 * from those two values.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RoomChatBubble : MonoBehaviour
{
	public tk2dSlicedSprite BG;
	public TextMesh bubbleText;
	public tk2dSprite QImg;
	private int bubbleTextWidth;
	private Vector2 BGDimensions = new Vector2(200f, 40f);
	private float textLineNum = 1f;
	private int lineWidth = 140;


	public void SetBubble(string chatStr)
	{
		BG.renderer.sortingOrder = 5;
		bubbleText.renderer.sortingOrder = 6;
		QImg.renderer.sortingOrder = 6;
		JudgeStr(chatStr);
		// Height is 27 per line plus 13, so one line gives 40 and 1.5 lines give 53.5. Width
		// changes only below two lines, at 10 per unit plus 40, so width 6 gives 100. Otherwise x
		// keeps its earlier value, which starts at 200.
		BGDimensions.y = textLineNum * 27f + 13f;
		if(textLineNum < 2f)
		{
			BGDimensions.x = bubbleTextWidth * 10 + 40;
		}
		BG.dimensions = BGDimensions;
        StartCoroutine("ShowBubble");
	}

	private void JudgeStr(string chatContent)
	{
		string[] quickStr = QuickChatControl.quickWordStr;
		int quickImgNum = QuickChatControl.quickImgNum;
		// A prefix is five characters followed by either a two-digit index (QW, QI) or three
		// one-digit fields (CC). int.Parse throws on non-digits.
		if(chatContent.Length >= 7)
		{
			string headerStr = chatContent.Substring(0,5);
			if(headerStr == ":/QW_")
			{
				headerStr = chatContent.Substring(5,2);
				int tmpInt = int.Parse(headerStr);
				if(tmpInt >= 0 && tmpInt < quickStr.Length)
				{
					// Replaces the seven-character code with the quick phrase at that index. An
					// out-of-range index keeps the raw text.
					chatContent = chatContent.Replace(chatContent.Substring(0,7), quickStr[tmpInt]);
					FormatChatStr(chatContent);
				}
				else
				{
					FormatChatStr(chatContent);
				}
			}
			else if(headerStr == ":/QI_")
			{
				headerStr = chatContent.Substring(5,2);
				int tmpInt = int.Parse(headerStr);
				// A valid image index shows the QImg_N sprite without setting bubbleText. Line
				// count 1.5 and width 6 size the bubble around the image.
				if(tmpInt >= 0 && tmpInt < quickImgNum)
				{
					QImg.renderer.enabled = true;
					QImg.SetSprite("QImg_" + tmpInt);
					textLineNum = 1.5f;
					bubbleTextWidth = 6;
				}			
			}
			else if(headerStr == ":/CC_")
			{
				int receiver = 	int.Parse(chatContent.Substring(5,1));
				int animIndex =	int.Parse(chatContent.Substring(6,1));
				int tapIndex =	int.Parse(chatContent.Substring(7,1));
				// Plays the animation on the player in slot receiver. The code is then replaced by
				// a tag line with that player's name on the second line.
				if(receiver >= 0 && receiver < 4 && animIndex >= 0 && animIndex < 9)
				{
					QImg.renderer.enabled = true;
					QImg.scale = Vector3.one;
					QImg.transform.localPosition = new Vector3(-0.34f, -0.16f, QImg.transform.localPosition.z);
					QImg.SetSprite("QImg_" + 20);
					bubbleTextWidth = 6;
					RoomControl.instance.ReceiveCharacterClick(receiver,animIndex,tapIndex);

					chatContent = chatContent.Replace(chatContent.Substring(0,8), "    <color=#FF6347>[戳一下]</color>\n" + RoomPlayerManager.instance.GetRoomPlayerName(receiver));
					bubbleText.text = chatContent;
					textLineNum = 2f;

				}
			}
			else
			{
				FormatChatStr(chatContent);
			}
		}
		else
		{
			FormatChatStr(chatContent);
		}
	}

	void FormatChatStr(string formatStr)
	{
		// TextHandle returns the wrapped text, the line count and the width as strings at indexes
		// 0, 1 and 2.
		string[] tmpStrs = Util_zh.TextHandle(bubbleText, formatStr, lineWidth);
		bubbleText.text = tmpStrs[0];
		textLineNum = int.Parse(tmpStrs[1]);
		bubbleTextWidth = int.Parse(tmpStrs[2]);
	}

	IEnumerator ShowBubble()
    {
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.Linear, 0.1f, 
                        new Vector3(transform.localScale.x, 1f, transform.localScale.z), gameObject);
                yield return new WaitForSeconds(2f);
		Util_zh.AlphaTo(BG.gameObject, BG.color.a, 0f, 0.15f);
		Util_zh.AlphaTo(QImg.gameObject, QImg.color.a, 0f, 0.15f);
		Util_zh.AlphaTo(bubbleText.gameObject, bubbleText.color.a, 0f, 0.15f);
		// The delay matches the 0.15 s fade.
		Destroy(gameObject, 0.15f);
	}
}
