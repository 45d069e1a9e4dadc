// Stand-in for 2D Toolkit's tk2dTextMesh, written from the game's calls: it keeps its text, colour, anchor
// and character limit and draws nothing (the host's `show` reads `text`).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string m_Text = "";
	[SerializeField] Color m_Color = Color.white;
	[SerializeField] TextAnchor m_Anchor = TextAnchor.LowerLeft;
	[SerializeField] int m_MaxChars = 16;

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public TextAnchor anchor
	{
		get { return m_Anchor; }
		set { m_Anchor = value; }
	}

	/// <summary>How many characters the mesh has room for; 2D Toolkit draws no more than that.</summary>
	public int maxChars
	{
		get { return m_MaxChars; }
		set { m_MaxChars = value < 0 ? 0 : value; }
	}

	/// <summary>Where 2D Toolkit rebuilds the mesh: there is none here.</summary>
	public void Commit()
	{
	}
}
