using UnityEngine;

// Le composant à la racine d'une scène de cinématique : il joue l'animation de la scène jusqu'à sa fin
public class Cutscene : MonoBehaviour
{
	private CallBackCutscene m_CallBack = null;
	private bool m_bLoaded = false;
	private bool m_bPlaying = false;
	private bool m_bIntro = false;
	private bool m_bStopped = false;
	private bool m_bUnloaded = false;
	
	// Appelé avec les messages de la cinématique
	public void SetCallback(CallBackCutscene callback)
	{
		m_CallBack = callback;
	}
	
	public void Load()
	{
		m_bLoaded = true;
		m_bUnloaded = false;
	}
	
	public bool IsLoaded()
	{
		return m_bLoaded;
	}
	
	// Joue la première animation de la racine ; bIntro si c'est la cinématique d'introduction
	public void Play(bool bIntro)
	{
		m_bIntro = bIntro;
		m_bPlaying = true;
		m_bStopped = false;
		if (animation != null)
			foreach (AnimationState state in animation)
			{
				animation.Play(state.name);
				break;
			}
	}
	
	public bool IsFinished()
	{
		if (m_bPlaying && (animation == null || !animation.isPlaying))
		{
			m_bPlaying = false;
			m_bStopped = true;
		}
		return !m_bPlaying;
	}
	
	public bool IsInIntro()
	{
		return m_bIntro && m_bPlaying;
	}
	
	public bool IsPaused()
	{
		return false;
	}
	
	public bool IsStopped()
	{
		return m_bStopped;
	}
	
	public void Stop(bool bExtro)
	{
		if (animation != null)
			animation.Stop();
		m_bPlaying = false;
		m_bStopped = true;
	}
	
	public void Unload()
	{
		m_bLoaded = false;
		m_bUnloaded = true;
	}
	
	public bool IsUnloaded()
	{
		return m_bUnloaded;
	}
}
