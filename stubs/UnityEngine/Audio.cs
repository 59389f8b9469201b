// Stand-in for the Unity 4 engine (not Unity's code): sound. Nothing is heard; a source plays for its
// clip's length in stand-in time, or for ever when it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip() {}
		public AudioClip(string strName, float fLength) { name = strName; length = fLength; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1.0f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float pitch = 1.0f;
		public float volume = 1.0f;
		public bool playOnAwake = true;

		private float m_fStart = -1.0f;
		private float m_fPausedAt = -1.0f;

		public bool isPlaying
		{
			get
			{
				if (clip == null || m_fStart < 0 || m_fPausedAt >= 0)
					return false;
				return loop || Time.time < m_fStart + clip.length;
			}
		}
		// The place in the clip: kept while paused, 0 once stopped or ended, as in Unity 4
		public float time
		{
			get
			{
				if (m_fPausedAt >= 0)
					return m_fPausedAt - m_fStart;
				return isPlaying ? Time.time - m_fStart : 0.0f;
			}
		}
		// As in Unity 4, Play on a paused source goes on from where it paused.
		public void Play()
		{
			if (m_fPausedAt >= 0)
				m_fStart += Time.time - m_fPausedAt;
			else
				m_fStart = Time.time;
			m_fPausedAt = -1.0f;
		}
		public void PlayDelayed(float fDelay) { m_fStart = Time.time + fDelay; m_fPausedAt = -1.0f; }
		public void Pause()
		{
			if (isPlaying)
				m_fPausedAt = Time.time;
		}
		public void Stop() { m_fStart = -1.0f; m_fPausedAt = -1.0f; }
		/// <summary>
		/// Always zeros here. In Unity it fills the spectrum of what the source plays.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			for (int i = 0; i < samples.Length; i++)
				samples[i] = 0.0f;
		}
	}
}
