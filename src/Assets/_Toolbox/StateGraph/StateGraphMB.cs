using UnityEngine;

// Un état d'une machine MonoBehaviour
public class StateMB : State
{
	public StateMB(StateGraphMB owner, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod gui = null)
		: base(begin, update, end, null, null, gui, false)
	{
	}
	
	protected StateMB(StateMethod begin, StateMethod update, StateMethod end, StateMethod beginPause, StateMethod endPause, StateMethod gui, bool bGUIInPause)
		: base(begin, update, end, beginPause, endPause, gui, bGUIInPause)
	{
	}
}

// Un état MonoBehaviour avec des méthodes de pause ; bGUIInPause garde son GUI pendant la pause
public class StateMBP : StateMB
{
	public StateMBP(StateGraphMB owner, string strName, StateMethod begin, StateMethod update, StateMethod end, StateMethod beginPause, StateMethod endPause, StateMethod gui, bool bGUIInPause)
		: base(begin, update, end, beginPause, endPause, gui, bGUIInPause)
	{
	}
}

// Machine à états portée par un GameObject : Start appelle OnStart, Update l'état courant puis OnUpdate
public class StateGraphMB : MonoBehaviour
{
	// Si le End de l'état courant change lui-même d'état, c'est ce changement qui l'emporte
	protected void ChangeState(StateMB state)
	{
		StateMB old = m_State;
		m_State = null;
		if (old != null)
			old.End();
		if (m_State != null)
			return;
		m_State = state;
		m_State.Begin();
	}
	
	protected StateMB GetState()
	{
		return m_State;
	}
	
	protected void StopState()
	{
		StateMB state = m_State;
		m_State = null;
		if (state != null)
			state.End();
	}
	
	public bool IsStopped()
	{
		return m_State == null;
	}
	
	private void Start()
	{
		OnStart();
	}
	
	private void Update()
	{
		if (m_State != null && m_bPause == false)
			m_State.Update();
		OnUpdate();
	}
	
	protected virtual void OnStart() {}
	protected virtual void OnUpdate() {}
	
	public virtual void OnGUI()
	{
		if (m_State != null && (m_bPause == false || m_State.GUIInPause()))
			m_State.GUI();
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
	
	// Pause douce : la machine ne se met plus à jour mais garde son état
	public void Pause()
	{
		Pause(true);
	}
	
	protected StateMB m_State = null;
	private bool m_bPause = false;
}
