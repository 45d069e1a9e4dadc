// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraAnchor, written from the game's calls: the camera keeps
// its zoom factor, the anchor the camera it is anchored to. Nothing is drawn, so nothing else follows them.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	[SerializeField] float m_ZoomFactor = 1f;

	/// <summary>Zoom of the 2D view: 1 is the native size, larger is closer.</summary>
	public float ZoomFactor
	{
		get { return m_ZoomFactor; }
		set { m_ZoomFactor = value; }
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] tk2dCamera m_Camera;

	public void SetCamera(tk2dCamera camera)
	{
		m_Camera = camera;
	}
}
