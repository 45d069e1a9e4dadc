// Stand-in for GAF Media's Unity movie clip (GAF.Core.GAFMovieClip), written from src/SongShuAni.cs: it keeps
// its settings (frame rate) and whether it plays, and draws nothing: there is no converted GAF animation.
using System;
using UnityEngine;

namespace GAF.Core
{
	[Serializable]
	public class GAFMovieClipSettings
	{
		/// <summary>Frames a second the clip plays at.</summary>
		public uint targetFPS = 30;
	}

	public class GAFMovieClip : MonoBehaviour
	{
		[SerializeField] GAFMovieClipSettings m_Settings = new GAFMovieClipSettings();
		bool m_Playing;

		public GAFMovieClipSettings settings
		{
			get { return m_Settings; }
		}

		public void play()
		{
			m_Playing = true;
		}

		public void stop()
		{
			m_Playing = false;
		}

		public bool isPlaying()
		{
			return m_Playing;
		}
	}
}
