using UnityEngine;

// Un écran : Play le montre (intro), il attend (OnWaitUpdate) jusqu'à Exit ou Stop (extro), puis il est arrêté et caché
public class UserInterface : StateGraphMB
{
	public Camera renderCamera;
	
	protected StateMB SIntro;
	protected StateMB SWait;
	protected StateMB SExtro;
	
	void Awake()
	{
		SIntro = new StateMB(this, "Intro", StateIntroBegin, StateIntroUpdate, null);
		SWait = new StateMB(this, "Wait", null, OnWaitUpdate, null);
		SExtro = new StateMB(this, "Extro", null, StateExtroUpdate, null);
	}
	
	public void Play()
	{
		SetActive(true);
		ChangeState(SIntro);
	}
	
	// Fermé depuis l'extérieur
	public void Stop()
	{
		if (!IsStopped() && GetState() != SExtro)
			ChangeState(SExtro);
	}
	
	// Fermé par l'écran lui-même
	protected void Exit()
	{
		ChangeState(SExtro);
	}
	
	public void SetActive(bool bActive)
	{
		gameObject.SetActive(bActive);
	}
	
	public bool IsWaiting()
	{
		return GetState() == SWait;
	}
	
	public virtual void StateIntroBegin()
	{
	}
	
	private void StateIntroUpdate()
	{
		ChangeState(SWait);
	}
	
	protected virtual void OnWaitUpdate()
	{
	}
	
	private void StateExtroUpdate()
	{
		StopState();
		SetActive(false);
	}
}
