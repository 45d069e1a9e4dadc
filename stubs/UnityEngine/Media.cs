// Stand-ins for Unity's audio, particle systems and legacy Animation: they keep their state (playing,
// volume, clip) and make no sound or picture; a particle system or animation stops after its duration.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>The clips played as one-shots, last one last.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        /// <summary>
        /// Playing lasts until Stop, however long the clip is; in Unity isPlaying turns false once
        /// a non-looping clip has finished.
        /// </summary>
        public void Play() { isPlaying = m_Clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored here; Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) OneShots.Add(clip); }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_StartLifetime = 1f;
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_Loop;
        float m_PlayedAt = -1f;

        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get; set; }

        public bool isPlaying { get { return m_PlayedAt >= 0f && (m_Loop || Time.time < m_PlayedAt + m_Duration + m_StartLifetime); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_PlayedAt = Time.time;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_PlayedAt = -1f;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
        }

    }

    public class Animation : Behaviour
    {
        /// <summary>Seconds an animation plays; there are no clips here.</summary>
        const float Length = 1f;

        string m_Playing;
        float m_PlayedAt;

        public bool isPlaying { get { return m_Playing != null && Time.time < m_PlayedAt + Length; } }

        public bool Play() { return Play("default"); }

        /// <summary>
        /// Accepts any name and always returns true; Unity's Animation returns false when it has no
        /// clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            m_Playing = animation;
            m_PlayedAt = Time.time;
            return true;
        }

        public void Stop() { m_Playing = null; }

    }
}
