/*
 * Plays named sounds through a fixed pool of AudioSource components that it adds to a GameObject
 * it creates, taking each clip from ResManager and using the first idle source. Volume fades are
 * SoundFade entries in m_Fade, and end-of-sound callbacks are SoundCallBack entries in
 * m_lstSoundCallBack; both advance only when Update is called, so it has to run every frame. Every
 * method relies on the pool and lists that OnCreate builds. MuteAllAndStore saves pool indices and
 * volumes in m_lstVolumeStore so that Restore can fade the same sources back up.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager>
{
	#region Attributes
	private AudioSource[] m_AudioSources;
	private GameObject m_GameObject;
	List<SoundFade> m_Fade;
	List<SoundCallBack> m_lstSoundCallBack;
	/// <summary>
	/// Size of the pool: at most ten sounds exist at once, and PlaySound returns false when none of
	/// them is free.
	/// </summary>
	readonly int AUDIOSOURCECOUNT = 10;
	#endregion
	
	#region Constructor
	public SoundManager()
	{
		
	}
	#endregion

	#region Singleton
	protected override void OnCreate()
	{
		// Starts at full global volume; MuteAllImmediate switches this between 0 and 1.
		AudioListener.volume = 1f;
		
		m_Fade = new List<SoundFade>();
		m_lstVolumeStore = new List<SoundStore>();
		m_lstSoundCallBack = new List<SoundCallBack>();
		
		if (m_GameObject == null)
			m_GameObject = new GameObject(GetType().ToString());
		
		
		m_GameObject.AddComponent<AudioListener>();
		
		if (m_AudioSources == null)
		{
			m_AudioSources = new AudioSource[AUDIOSOURCECOUNT];
			
			for (int i = 0; i < m_AudioSources.Length; ++i)
			{	
				m_AudioSources[i] = m_GameObject.AddComponent<AudioSource>();
				// Sources stay silent until PlaySound assigns a clip and starts them.
				m_AudioSources[i].playOnAwake = false;
			}
		}
	}
	/// <summary>
	/// Destroys each source and then the object, and nulls both fields; OnCreate's null checks then
	/// let the pool be rebuilt.
	/// </summary>
	public void OnDelete()
	{
		for (int i = 0; i < m_AudioSources.Length; ++i)
		{	
			Object.DestroyImmediate(m_AudioSources[i]);
		}
		
		Object.DestroyImmediate(m_GameObject);
		
		m_AudioSources = null;
		m_GameObject = null;
	}
	#endregion
	
	#region IsSoundPlaying
	/// <summary>
	/// Name match is case-sensitive and counts only sources that are playing, so a paused sound
	/// reports false.
	/// </summary>
	public bool IsSoundPlaying(string strName)
	{
		foreach(AudioSource a in m_AudioSources)
		{
			if (a.clip != null && a.isPlaying && a.clip.name == strName)
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region PitchSound
	/// <summary>
	/// Pitch stays on the source afterwards, because PlaySound resets loop, clip and volume but not
	/// pitch.
	/// </summary>
	public void PitchSound(string strName, float pitchValue)
	{
		foreach(AudioSource a in m_AudioSources)
		{
			if (a.isPlaying && a.clip.name == strName)
			{
				a.pitch = pitchValue;
			}
		}
	}
	#endregion

	#region PlaySound
	/// <summary>
	/// Returns false for an empty name, while muted, when the clip is missing or when all ten
	/// sources are busy. With a fade the volume rises linearly from 0: fadeTime 2 and fVolume 0.8
	/// give 0.4 after one second.
	/// </summary>
	public bool PlaySound(string strName, bool Loop = false, float fVolume = 1f, float fadeTime = 0f, CallBack cb = null)
	{
		if (string.IsNullOrEmpty(strName)) return false;
		if(m_bMute) return false;
		
		AudioClip clip = ResManager.Instance.GetSound(strName);
		
		if(clip == null) return false;

		foreach (AudioSource iSource in m_AudioSources)
		{
			// a paused source is not free: it keeps its place in its clip
			if(iSource.isPlaying == false && iSource.time == 0f)
			{
				iSource.loop = Loop;
				iSource.clip = clip;
				#region Fade
				if (fadeTime > 0f)
				{
					iSource.volume = 0f;
					// Drops any fade still pending on this reused source so that it can't keep
					// changing the new sound's volume.
					RemoveFade(iSource);
					m_Fade.Add(new SoundFade(iSource, fadeTime, 0f, fVolume, false));
				}
				else
				{
					iSource.volume = fVolume;
				}
				#endregion
				
				#region CallBack
				if (cb != null)
				{
					m_lstSoundCallBack.Add(new SoundCallBack(iSource, cb));
				}
				#endregion

				iSource.Play();
				return true;
			} 
		}
		return false;
	}
	#endregion
	
	#region PlaySoundDelayed
	/// <summary>
	/// Unlike PlaySound, this sets no volume or fade, so the source keeps whatever volume it had
	/// last. The callback entry is added even when cb is null; SoundCallBack skips a null delegate.
	/// </summary>
	public void PlaySoundDelayed(string strName, bool Loop, float delay = 0f, CallBack cb = null)
	{
		if(m_bMute) return;
		
		foreach (AudioSource iSource in m_AudioSources)
		{
			if(iSource.isPlaying == false && iSource.time == 0f)
			{
				iSource.loop = Loop;
				iSource.clip = ResManager.Instance.GetSound(strName);
				iSource.PlayDelayed(delay);
				m_lstSoundCallBack.Add(new SoundCallBack(iSource, cb));
				break;
			} 
		}
	}
	#endregion
	
	#region GetSource
	/// <summary>
	/// Returns the first source holding the clip, playing or not; a source stopped without a fade
	/// has its clip cleared and is no longer found.
	/// </summary>
	public AudioSource GetSource(string strName)
	{
		foreach (AudioSource iSource in m_AudioSources)
		{
			if (iSource.clip != null && iSource.clip.name == strName)
			{
				return iSource;
			}
		}
		return null;
	}
	#endregion
	#region PauseSound
	/// <summary>
	/// Acts on every matching source, ignoring case; resuming uses Play only on sources that aren't
	/// already playing.
	/// </summary>
	public void PauseSound(string strName, bool bPause)
	{
		foreach (AudioSource iSource in m_AudioSources)
		{
			if (iSource.clip != null && string.Compare(iSource.clip.name , strName, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				if (bPause)
				{
					iSource.Pause();
				}
				else if (iSource.isPlaying == false)
				{
					iSource.Play();
				}
			}
		}
	}
	#endregion

	#region StopSound
	/// <summary>
	/// Handles only the first matching source. A fade-out passes stopAfter, so the clip is cleared
	/// when the fade ends; otherwise the clip is cleared at once, which frees the source for
	/// PlaySound.
	/// </summary>
	public void StopSound(string strName, float fadeTime = 0f)
	{
		foreach (AudioSource iSource in m_AudioSources)
		{
			if (iSource.clip != null && string.Compare(iSource.clip.name , strName, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				#region Fade
				if (fadeTime > 0f && iSource.isPlaying)
				{
					RemoveFade(iSource);
					m_Fade.Add(new SoundFade(iSource, fadeTime, iSource.volume, 0f, true));
				}
				else
				{
					iSource.clip = null;
					iSource.loop = false;
					iSource.Stop();	
				}
				#endregion
				return;
			}
		}
	}
	#endregion
	#region ChangeVolume
	/// <summary>
	/// Handles only the first match; the fade starts from the source's current volume.
	/// </summary>
	public void ChangeVolume(string strName, float fVolume, float fadeTime = 0f)
	{
		foreach (AudioSource iSource in m_AudioSources)
		{
			if (iSource.clip != null && string.Compare(iSource.clip.name , strName, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				#region Fade
				if (fadeTime > 0f && iSource.isPlaying)
				{
					RemoveFade(iSource);
					m_Fade.Add(new SoundFade(iSource, fadeTime, iSource.volume, fVolume, false));
					
				}
				else
				{
					iSource.volume = fVolume;	
				}
				#endregion
				return;
			}
		}
	}
	#endregion
	/// <summary>
	/// Removes the last entry found for the source, so each new fade replaces the pending one.
	/// </summary>
	private void RemoveFade(AudioSource source)
	{
		int index = -1;
		
		for (int i = 0; i < m_Fade.Count ; i++)
		{
			if (m_Fade[i].AudioSrc == source)
			{
				index = i;
			}
		}
		
		if (index >= 0)
		{
			m_Fade.RemoveAt(index);
		}
	}
		
	#region Stop
	/// <summary>
	/// Pending fades are dropped, so a running fade-out never clears its clip. Callback entries
	/// stay, and those already launched fire on the next Update because their sources have stopped.
	/// </summary>
	public void Stop()
	{
		foreach (AudioSource a in m_AudioSources)
		{
			a.Stop();
		}
		m_Fade.Clear();
	}
	#endregion
	#region Mute
	/// <summary>
	/// Sources keep playing at zero volume, and m_bMute is not set, so new sounds still start.
	/// </summary>
	public void Mute(float fFade)
	{
		foreach (AudioSource a in m_AudioSources)
		{
			if (fFade == 0f)
			{
				a.volume = 0f;
			}
			else
			{
				RemoveFade(a);
				m_Fade.Add(new SoundFade(a, fFade, a.volume, 0f, false));				
			}
		}
	}
	#endregion
	#region MuteAllAndStore
	/// <summary>
	/// Each entry pairs an index into m_AudioSources with the volume that source had.
	/// </summary>
	List<SoundStore> m_lstVolumeStore;
	public void MuteAllAndStore(float fFade)
	{
		// Only the latest call's volumes can be restored.
		m_lstVolumeStore.Clear();
		
		int i = 0;
		foreach (AudioSource a in m_AudioSources)
		{
			if (a.isPlaying && !a.mute && a.clip != null && a.volume != 0)
			{
				m_lstVolumeStore.Add(new SoundStore(i, a.volume));
				RemoveFade(a);
				m_Fade.Add(new SoundFade(a, fFade, a.volume, 0f, false));
			}
			i++;
		}
	}
	#endregion
	bool m_bMute = false;
	/// <summary>
	/// The flag makes PlaySound and PlaySoundDelayed refuse new sounds, and the listener volume
	/// silences sounds already playing.
	/// </summary>
	public void MuteAllImmediate(bool bMute)
	{
		m_bMute = bMute;
		AudioListener.volume = ( bMute ? 0f : 1f );
	}
	#region Restore
	/// <summary>
	/// Fades each stored source from 0 back to its saved volume. With fFade 0 the saved volume
	/// returns on the next Update, because a zero-length fade finishes at once.
	/// </summary>
	public void Restore(float fFade)
	{		
		for (int i = 0; i < m_lstVolumeStore.Count; i++)
		{
			RemoveFade(m_AudioSources[m_lstVolumeStore[i].AudioSourceID]);
			m_Fade.Add(new SoundFade(m_AudioSources[m_lstVolumeStore[i].AudioSourceID], fFade, 0f, m_lstVolumeStore[i].Volume, false));
		}
		
		m_lstVolumeStore.Clear();
	}
	#endregion
	
	#region Update
	public void Update()
	{
		// Removes at most one finished fade per call: the first one it finds.
		CheckForEndFade();
		
		foreach (SoundFade a in m_Fade)
		{
			a.Update();
		}
		// Each finished sound leaves the list before its callback, which may play the next sound on the same source
		foreach (SoundCallBack a in m_lstSoundCallBack.ToArray())
		{
			if (a.IsFinish ())
			{
				m_lstSoundCallBack.Remove(a);
			}
			// A finished entry has already left the list, so its callback fires exactly once.
			a.Update();
		}
	}
	private void CheckForEndFade()
	{
		int i = 0;
		bool bReplay = false;
		
		while (!bReplay && m_Fade.Count > i)
		{
			if (m_Fade[i].IsFinished) bReplay = true;
			else i++;
		}
		if (bReplay)
		{
			m_Fade.RemoveAt(i);
		}
	}
	#endregion
}
/// <summary>
/// Watches one source. The source must be seen playing once before it can count as finished; that
/// sets isLaunch.
/// </summary>
public class SoundCallBack
{
	AudioSource iAudioSource;
	CallBack cb;
	bool isLaunch;
	public SoundCallBack(AudioSource audioSource, CallBack callBack)
	{
		iAudioSource = audioSource;
		cb = callBack;
	}
	public AudioSource AudioSrc
	{					
		get{ return this.iAudioSource; }				
	}	
	public CallBack Cb
	{					
		get{ return this.cb; }				
	}
	public void Update ()
	{
		if (!isLaunch && AudioSrc.isPlaying)
		{
			isLaunch = true;
		}
		
		// The callback receives the clip name; a source whose clip was cleared, as StopSound does
		// without a fade, gets no callback.
		if (IsFinish() && AudioSrc.clip != null && Cb != null)
		{
			Cb(AudioSrc.clip.name);
		}
	}
	public bool IsFinish()
	{
		return isLaunch && !AudioSrc.isPlaying;
	}
}
public class SoundStore
{
	int iAudioSource;
	float fVolume;
	
	public SoundStore(int audioSource, float volume)
	{
		iAudioSource = audioSource;
		fVolume = volume;
	}
	
	public int AudioSourceID
	{					
		get{ return this.iAudioSource; }				
	}	
	public float Volume
	{					
		get{ return this.fVolume; }				
	}
}
/// <summary>
/// Moves a source's volume linearly from start to end over m_fTimeToFade seconds of Time.time. The
/// constructor sets the start volume at once: start 1, end 0 and 4 seconds give 0.75 after one
/// second.
/// </summary>
public class SoundFade
{
	private AudioSource 	m_AudioSource;
	private float 			m_fStartTime;
	private float 			m_fTimeToFade;
	private float 			m_StartVolume;
	private float 			m_EndVolume;
	
	private bool 			bStart = false;	
	private bool 			bStopAfter = false;
	/// <summary>
	/// Read by CheckForEndFade to drop the entry from the manager's list.
	/// </summary>
	public bool				IsFinished = false;

	public SoundFade(AudioSource audioSource, float timeToFade, float startVolume, float endVolume, bool stopAfter)
	{
		m_AudioSource = audioSource;
		m_fTimeToFade = timeToFade;
		m_StartVolume = startVolume;
		m_EndVolume = endVolume;
		
		bStopAfter = stopAfter;
		
		Start();
	}	

	public AudioSource AudioSrc
	{					
		get{ return this.m_AudioSource; }				
	}	
		
	public void Start()
	{
		IsFinished = false;
		
		m_fStartTime = Time.time;
		m_AudioSource.volume = m_StartVolume;
		bStart = true;
	}
			
	public void Update()
	{
		if (!bStart) return;
				
		// A zero fade time finishes on the first Update.
		if((Time.time - m_fStartTime) >= m_fTimeToFade)
		{
			m_AudioSource.volume = m_EndVolume;

			if (bStopAfter)
			{
				// Clearing the clip and loop makes the source free again for PlaySound.
				m_AudioSource.clip = null;
				m_AudioSource.loop = false;
				m_AudioSource.Stop();
			}
					
			IsFinished = true;
			// Later Updates do nothing while the entry waits to be removed.
			bStart = false;
		}
		else
		{
			m_AudioSource.volume = m_StartVolume + (m_EndVolume - m_StartVolume) * ((Time.time - m_fStartTime) / m_fTimeToFade);
		}
	}
}
