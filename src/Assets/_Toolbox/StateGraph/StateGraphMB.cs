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

// Machine à états portée par un GameObject : Start appelle OnStart, Update l'état courant puis OnUpdate.
// Les règles sont celles de StateGraph, qui la fait tourner
public class StateGraphMB : MonoBehaviour
{
	private class Graph : StateGraph
	{
		public void Change(State state) { ChangeState(state); }
		public void Stop() { StopState(); }
		public State Current { get { return m_State; } }
	}
	
	protected void ChangeState(StateMB state)
	{
		m_Graph.Change(state);
	}
	
	protected StateMB GetState()
	{
		return (StateMB)m_Graph.Current;
	}
	
	protected void StopState()
	{
		m_Graph.Stop();
	}
	
	public bool IsStopped()
	{
		return m_Graph.IsStopped();
	}
	
	private void Start()
	{
		OnStart();
	}
	
	private void Update()
	{
		m_Graph.Update();
		OnUpdate();
	}
	
	protected virtual void OnStart() {}
	protected virtual void OnUpdate() {}
	
	public virtual void OnGUI()
	{
		m_Graph.OnGUI();
	}
	
	public virtual void Pause(bool bPause)
	{
		m_Graph.Pause(bPause);
	}
	
	// Pause douce : la machine ne se met plus à jour mais garde son état
	public void Pause()
	{
		Pause(true);
	}
	
	// Vrai pendant une pause douce
	protected bool IsSoftPaused()
	{
		return m_Graph.IsPaused();
	}
	
	private readonly Graph m_Graph = new Graph();
}
