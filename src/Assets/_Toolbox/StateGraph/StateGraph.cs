using UnityEngine;

public delegate void StateMethod();
public delegate void ActionMethod();
public delegate void CallBack(string strName);
public delegate void CallBackCutscene(string strCutscene, string strMessage);
public delegate void SuccessCallBack(string strDialog, int nbFail);
public delegate void CallBackPopup(string strName, int iAnswer);
public delegate void RewardCallBack();

// Un état : les méthodes appelées en entrée, à chaque update, en sortie, dans OnGUI et à la pause
public class State
{
	public State(StateGraph owner, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod gui = null)
		: this(begin, update, end, null, null, gui, false)
	{
	}
	
	protected State(StateMethod begin, StateMethod update, StateMethod end, StateMethod beginPause, StateMethod endPause, StateMethod gui, bool bGUIInPause)
	{
		m_Begin = begin;
		m_Update = update;
		m_End = end;
		m_BeginPause = beginPause;
		m_EndPause = endPause;
		m_GUI = gui;
		m_bGUIInPause = bGUIInPause;
	}
	
	public void Begin() { if (m_Begin != null) m_Begin(); }
	public void Update() { if (m_Update != null) m_Update(); }
	public void End() { if (m_End != null) m_End(); }
	public void GUI() { if (m_GUI != null) m_GUI(); }
	// Appelés quand le graphe est mis en pause ou en sort
	public void BeginPause() { if (m_BeginPause != null) m_BeginPause(); }
	public void EndPause() { if (m_EndPause != null) m_EndPause(); }
	// Le GUI continue-t-il pendant la pause
	public bool GUIInPause() { return m_bGUIInPause; }
	
	private StateMethod m_Begin;
	private StateMethod m_Update;
	private StateMethod m_End;
	private StateMethod m_BeginPause;
	private StateMethod m_EndPause;
	private StateMethod m_GUI;
	private bool m_bGUIInPause;
}

// Un état qui a aussi des méthodes de pause
public class StateP : State
{
	public StateP(StateGraph owner, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod beginPause, StateMethod endPause, StateMethod gui = null)
		: base(begin, update, end, beginPause, endPause, gui, false)
	{
	}
}

// Machine à états : un seul état courant, arrêtée avant le premier état et après StopState
public class StateGraph
{
	// Termine l'état courant puis entre dans le nouveau ; m_StateBegin est l'état qui commence pendant le End de l'ancien.
	// Si ce End change lui-même d'état, c'est ce changement qui l'emporte
	protected void ChangeState(State state)
	{
		State old = m_State;
		m_StateBegin = state;
		m_State = null;
		if (old != null)
			old.End();
		if (m_State != null)
			return;
		m_State = state;
		m_State.Begin();
	}
	
	protected State GetState()
	{
		return m_State;
	}
	
	protected void StopState()
	{
		State state = m_State;
		m_StateBegin = null;
		m_State = null;
		if (state != null)
			state.End();
	}
	
	public bool IsStopped()
	{
		return m_State == null;
	}
	
	public virtual void Update()
	{
		if (m_State != null && m_bPause == false)
			m_State.Update();
	}
	
	// En pause, seul un état qui le demande garde son GUI
	public virtual void OnGUI()
	{
		if (m_State != null && (m_bPause == false || m_State.GUIInPause()))
			m_State.GUI();
	}
	
	public bool IsPaused()
	{
		return m_bPause;
	}
	
	public virtual void Pause(bool bPause)
	{
		if (m_bPause == bPause)
			return;
		m_bPause = bPause;
		if (m_State == null)
			return;
		if (bPause)
			m_State.BeginPause();
		else
			m_State.EndPause();
	}
	
	protected State m_State = null;
	protected State m_StateBegin = null;
	private bool m_bPause = false;
}
