using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Minigame : MonoBehaviour 
{
	public Collider [] insideCollider;
	public Camera usrCamera;
	public string cancelSound;
	
	public string[] helpKeys;
	int m_currentHelp;
	
	protected HUD m_HUD;
	
	protected bool m_bCancelled = false;
	protected bool m_bFinished = false;
	protected bool m_bPause = false;
	
	//stack of identifier strings that could be anything game specific, the client of the minigame will read them to know what is the current event inside the minigame
	private Stack<string> signals = new Stack<string>();
	
	public virtual void SetHUD(HUD hudInstance) 
	{
		m_HUD = hudInstance;
	}
	
	//*Returns the keyString of the help at concern (ut this.helpKeys), then go to the next
	public string GetCurrentHelp()
	{
		if(m_currentHelp >= helpKeys.Length)
			m_currentHelp = 0;
		return helpKeys[m_currentHelp++];
	}
	
	//* Returns true if there is some sentence to display in the HUD helper window
	public bool HasHelp()
	{
		return (helpKeys != null && helpKeys.Length > 0);
	}
	
	//* Return the last signal sent by the minigame about a special event, pop the stack
	public string GetSignal()
	{
		if(signals.Count == 0)
			return string.Empty;
		return signals.Pop();
	}
	
	//*Return true if the minigame has sent some informations about a special event
	public bool HasSignal()
	{
		return signals.Count > 0;
	}
	
	/// <summary>
	/// Add a signal to the stack
	/// </summary>
	/// <param name="signal">
	/// A <see cref="System.String"/>
	/// </param>
	protected void AddSignal(string signal)
	{
		signals.Push(signal);
	}
	
	//* Reset the state of the minigame
	public virtual void Reset() 
	{
		m_bFinished = false;
		m_bCancelled = false;
		m_bPause = false;
	}
	
	//* Prepare the minigame to be played
	public virtual void Play() 
	{
		m_HUD.UpdateHelp(helpKeys);
		gameObject.SetActive(true);
		Reset();
	}
		
	//* Return whether the minigame is finished
	public bool IsFinish()
	{
		return m_bFinished;
	}
	
	//* Return whether the minigame has been cancelled
	public bool IsCancelled()
	{
		return m_bCancelled;
	}
	
	//* Prevent the minigame to update some things while we pass a cutscene or a dialog
	public virtual void Pause(bool bPause)
	{
		enabled = ! bPause;
		touchOutsideBegan = false;
	}
	
	//* Stop the minigame and hude the minigame
	public virtual void Stop() 
	{
		m_HUD.ClearHelp();
		m_bCancelled = true;
		gameObject.SetActive(false);
	}
	
	//* Check whenever the touch or click is touching the minigame Collider
	protected bool isTouchingAnInsideCollider(Vector3 position)
	{
		Ray ray = usrCamera.ScreenPointToRay(position);
		int linksize = insideCollider.Length;
		for(int i = 0; i < linksize; ++i)
		{
			if(Utils.IsRayCast(ray, insideCollider[i]))
				return true;
		}
		return false;
	}
	
	//*Cancel The Minigame and set the m_bCancelled to true so the stage know that
	protected virtual void Cancel()
	{
		Singleton<SoundManager>.Instance.PlaySound(cancelSound, false, 1f);
		m_bCancelled = true;
	}
	
	bool touchOutsideBegan = false;
	public virtual void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			touchOutsideBegan = ! isTouchingAnInsideCollider(Input.mousePosition);
		}
		else if(touchOutsideBegan)
		{
			if(Input.GetMouseButtonUp(0))
			{
				if(!isTouchingAnInsideCollider(Input.mousePosition))
					Cancel();
				touchOutsideBegan = false;
			}
			else if(!Input.GetMouseButton(0))
				touchOutsideBegan = false;
		}
	}
}
