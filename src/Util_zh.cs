using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;

/// <summary>
/// 通用工具类：缓动（DOTween）、透明度渐变、TextMesh 文本排版（自动换行、行数、宽度）、
/// 本地坐标设置、时间戳转换和 JSON 解析。
/// 这里的缓动都以物体为 target，DOTween.Kill(物体) 或 DoTweenKill(物体) 可以停止它们。
/// </summary>
public static class Util_zh
{
	#region 缓动

	/// <summary>
	/// 对物体做一次缓动：MoveTo 移到 value，MoveAdd 移动 value（逐帧累加，同一物体上的几个 MoveAdd 会叠加），
	/// ScaleTo 缩放到 value，RotateTo 转到欧拉角 value。
	/// </summary>
	/// <param name="type">缓动类型</param>
	/// <param name="easeType">缓动曲线</param>
	/// <param name="time">时间（秒）</param>
	/// <param name="value">目标值或偏移量</param>
	/// <param name="obj">缓动物体</param>
	/// <param name="isLocal">是否为本地坐标</param>
	/// <param name="delay">延迟（秒）</param>
	public static void DoTweenHandle(mITweenType type, Ease easeType, float time, Vector3 value, GameObject obj, bool isLocal = false, float delay = 0f)
	{
		Transform trans = obj.transform;
		DG.Tweening.Tweener tweener = null;
		switch (type)
		{
			case mITweenType.MoveTo:
				if (isLocal)
				{
					tweener = DOTween.To(() => trans.localPosition, v => trans.localPosition = v, value, time);
				}
				else
				{
					tweener = DOTween.To(() => trans.position, v => trans.position = v, value, time);
				}
				break;
			case mITweenType.MoveAdd:
				{
					// Progress 0..1: each step adds the part of value covered since the last step.
					float last = 0f;
					tweener = DOTween.To(() => { last = 0f; return 0f; }, k =>
					{
						Vector3 step = value * (k - last);
						last = k;
						if (isLocal)
						{
							trans.localPosition += step;
						}
						else
						{
							trans.position += step;
						}
					}, 1f, time);
				}
				break;
			case mITweenType.ScaleTo:
				tweener = DOTween.To(() => trans.localScale, v => trans.localScale = v, value, time);
				break;
			case mITweenType.RotateTo:
				{
					Quaternion from = Quaternion.identity;
					Quaternion to = Quaternion.Euler(value);
					tweener = DOTween.To(() =>
					{
						from = isLocal ? trans.localRotation : trans.rotation;
						return 0f;
					}, k =>
					{
						Quaternion q = Quaternion.Slerp(from, to, k);
						if (isLocal)
						{
							trans.localRotation = q;
						}
						else
						{
							trans.rotation = q;
						}
					}, 1f, time);
				}
				break;
		}
		tweener.SetEase(easeType).SetTarget(obj);
		if (delay > 0f)
		{
			tweener.SetDelay(delay);
		}
	}

	/// <summary>
	/// 停止物体上的所有缓动（本类的缓动和 Transform 的快捷缓动）
	/// </summary>
	public static void DoTweenKill(GameObject obj)
	{
		DOTween.Kill(obj);
		DOTween.Kill(obj.transform);
	}

	/// <summary>
	/// 透明度渐变：先把物体的透明度设为 from，再在 time 秒内线性变到 to。
	/// 只改物体自身（tk2d 精灵、tk2d 文字、TextMesh、SpriteRenderer，都没有时改渲染器的材质），不改子物体。
	/// </summary>
	public static void AlphaTo(GameObject obj, float from, float to, float time)
	{
		SetAlpha(obj, from);
		if (time <= 0f)
		{
			SetAlpha(obj, to);
			return;
		}
		DOTween.To(() => from, a => SetAlpha(obj, a), to, time).SetEase(Ease.Linear).SetTarget(obj);
	}

	static void SetAlpha(GameObject obj, float alpha)
	{
		tk2dBaseSprite sprite = obj.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.color = c;
			return;
		}
		tk2dTextMesh tkText = obj.GetComponent<tk2dTextMesh>();
		if (tkText != null)
		{
			Color c = tkText.color;
			c.a = alpha;
			tkText.color = c;
			tkText.Commit();
			return;
		}
		TextMesh text = obj.GetComponent<TextMesh>();
		if (text != null)
		{
			Color c = text.color;
			c.a = alpha;
			text.color = c;
			return;
		}
		SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
		{
			Color c = spriteRenderer.color;
			c.a = alpha;
			spriteRenderer.color = c;
			return;
		}
		Renderer objRenderer = obj.GetComponent<Renderer>();
		if (objRenderer != null && objRenderer.material != null)
		{
			Color c = objRenderer.material.color;
			c.a = alpha;
			objRenderer.material.color = c;
		}
	}

	#endregion

	#region 文本排版

	/// <summary>
	/// 字体大小为0时使用字体默认大小
	/// </summary>
	const int DefaultFontSize = 16;

	/// <summary>
	/// 富文本标签（不占宽度）
	/// </summary>
	static readonly Regex RichTextTag = new Regex(@"^</?(color|b|i|size|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

	/// <summary>
	/// 按宽度自动换行，返回插入换行后的文本
	/// </summary>
	/// <param name="text">显示文本的TextMesh（取其字体大小）</param>
	/// <param name="str">原文本</param>
	/// <param name="lineWidth">每行最大宽度（像素）</param>
	public static string TextOfNewline(TextMesh text, string str, int lineWidth)
	{
		int lineNum;
		int maxWidth;
		return Layout(text, str, lineWidth, out lineNum, out maxWidth);
	}

	/// <summary>
	/// 按宽度自动换行后的行数
	/// </summary>
	public static int TextOfLine(TextMesh text, string str, int lineWidth)
	{
		int lineNum;
		int maxWidth;
		Layout(text, str, lineWidth, out lineNum, out maxWidth);
		return lineNum;
	}

	/// <summary>
	/// 按宽度自动换行后最宽一行的宽度（像素）
	/// </summary>
	public static int TextOfWidth(TextMesh text, string str, int lineWidth)
	{
		int lineNum;
		int maxWidth;
		Layout(text, str, lineWidth, out lineNum, out maxWidth);
		return maxWidth;
	}

	/// <summary>
	/// 文本处理：[0] 换行后的文本，[1] 行数，[2] 最宽一行的宽度（像素）
	/// </summary>
	public static string[] TextHandle(TextMesh text, string str, int lineWidth)
	{
		int lineNum;
		int maxWidth;
		string result = Layout(text, str, lineWidth, out lineNum, out maxWidth);
		return new string[] { result, lineNum.ToString(), maxWidth.ToString() };
	}

	/// <summary>
	/// Wraps str so no line is wider than lineWidth font pixels: a character that would pass the
	/// width starts a new line, the text's own line breaks are kept, and rich text tags take no
	/// width and are never split. The wrapped text is also shown on the TextMesh (callers such as
	/// RollingBar and PVPOptionItem rely on that and set no text themselves).
	/// </summary>
	static string Layout(TextMesh text, string str, int lineWidth, out int lineNum, out int maxWidth)
	{
		lineNum = 0;
		maxWidth = 0;
		if (string.IsNullOrEmpty(str))
		{
			text.text = string.Empty;
			return string.Empty;
		}
		int fontSize = text.fontSize > 0 ? text.fontSize : DefaultFontSize;
		StringBuilder sb = new StringBuilder(str.Length + 8);
		float curWidth = 0f;
		lineNum = 1;
		int i = 0;
		while (i < str.Length)
		{
			char c = str[i];
			if (c == '<')
			{
				Match tag = RichTextTag.Match(str.Substring(i));
				if (tag.Success)
				{
					sb.Append(tag.Value);
					i += tag.Length;
					continue;
				}
			}
			if (c == '\r')
			{
				i++;
				continue;
			}
			if (c == '\n')
			{
				sb.Append('\n');
				maxWidth = Mathf.Max(maxWidth, Mathf.CeilToInt(curWidth));
				curWidth = 0f;
				lineNum++;
				i++;
				continue;
			}
			float w = CharWidth(c, fontSize);
			if (curWidth > 0f && curWidth + w > lineWidth)
			{
				sb.Append('\n');
				maxWidth = Mathf.Max(maxWidth, Mathf.CeilToInt(curWidth));
				curWidth = 0f;
				lineNum++;
			}
			sb.Append(c);
			curWidth += w;
			i++;
		}
		maxWidth = Mathf.Max(maxWidth, Mathf.CeilToInt(curWidth));
		text.text = sb.ToString();
		return sb.ToString();
	}

	/// <summary>
	/// 字符宽度（像素）：中文和全角字符一个字号宽，其余半个字号宽
	/// </summary>
	static float CharWidth(char c, int fontSize)
	{
		if (c >= 0x2E80 || (c >= 0x1100 && c <= 0x115F))
		{
			return fontSize;
		}
		return fontSize * 0.5f;
	}

	#endregion

	#region 坐标

	public static void SetLocalX(Transform trans, float x)
	{
		Vector3 pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}

	public static void SetLocalY(Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	public static void SetLocalZ(Transform trans, float z)
	{
		Vector3 pos = trans.localPosition;
		pos.z = z;
		trans.localPosition = pos;
	}

	#endregion

	#region 时间与数据

	/// <summary>
	/// 时间戳（秒）转本地时间
	/// </summary>
	public static DateTime GetTimer(int timeStamp)
	{
		DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		return dtStart.AddSeconds(timeStamp);
	}

	/// <summary>
	/// JSON 对象文本转字典；空文本或不是 JSON 对象时返回 null
	/// </summary>
	public static Dictionary<string, object> JsonToDic(string json)
	{
		return MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
	}

	#endregion
}
