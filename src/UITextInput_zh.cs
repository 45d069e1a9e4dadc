using UnityEngine;

/// <summary>
/// 文本输入框（2D Toolkit tk2dUITextInput 的修改版，使用 Unity 的 TextMesh 显示中文）。
/// </summary>
public class UITextInput_zh : MonoBehaviour
{
	/// <summary>
	/// 显示输入内容的文本
	/// </summary>
	public TextMesh inputLabel;

	/// <summary>
	/// 没有输入时显示的提示文本
	/// </summary>
	public TextMesh emptyDisplayLabel;

	/// <summary>
	/// 没有输入时显示的提示内容
	/// </summary>
	public string emptyDisplayText = string.Empty;

	/// <summary>
	/// 最大字符数（0为不限制）
	/// </summary>
	public int maxCharacterLength = 0;

	public string Text
	{
		get { return inputLabel.text; }
		set
		{
			string str = value;
			if (maxCharacterLength > 0 && str.Length > maxCharacterLength)
			{
				str = str.Substring(0, maxCharacterLength);
			}
			inputLabel.text = str;
			RefreshEmptyDisplay();
		}
	}

	void Awake()
	{
		RefreshEmptyDisplay();
	}

	/// <summary>
	/// The labels can also be set directly, so the placeholder follows the input label each frame.
	/// </summary>
	void Update()
	{
		RefreshEmptyDisplay();
	}

	void RefreshEmptyDisplay()
	{
		bool isEmpty = string.IsNullOrEmpty(Text);
		if (isEmpty && !string.IsNullOrEmpty(emptyDisplayText) && emptyDisplayLabel.text != emptyDisplayText)
		{
			emptyDisplayLabel.text = emptyDisplayText;
		}
		if (emptyDisplayLabel.gameObject.activeSelf != isEmpty)
		{
			emptyDisplayLabel.gameObject.SetActive(isEmpty);
		}
	}
}
