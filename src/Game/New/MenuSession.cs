/*
 * Runs the title menu as a state graph. Loading loads the "Menu" resources and the "ITitle" scene,
 * and Playing hands control to the title interface until it reports stopped. Unloading then
 * removes the scene and stops the graph. Load and Play both enter Loading, and Unload and Stop
 * both enter Unloading. Waiting has no behaviour, and this class never changes to it.
 */
using UnityEngine;

public class MenuSession : StateGraph 
{	
	protected State Loading;
	protected State Playing;
	protected State Unloading;
	protected State Waiting;
	
	protected UserInterface m_ITitle;
	
	public MenuSession()
	{
		Loading = new State(this, "Loading", StateLoadingBegin, StateLoadingUpdate, StateLoadingEnd);
		Playing = new State(this, "Playing", StatePlayingBegin, StatePlayingUpdate, StatePlayingEnd);
		Unloading = new State(this, "Unloading", StateUnloadingBegin, StateUnloadingUpdate, StateUnloadingEnd);
		Waiting = new State(this, "Waiting", StateWaitingBegin, StateWaitingUpdate, StateWaitingEnd);
	}
	
	public void Load()
	{
		ChangeState(Loading);
	}
	
	public bool IsLoaded()
	{
		return (m_State == Waiting || m_State == Playing);
	}
	
	public void Unload()
	{
		ChangeState(Unloading);
	}
	
	public bool IsUnloaded()
	{
		return IsStopped();
	}
	
	public void Play()
	{
		ChangeState(Loading);
	}
	
	public void Stop()
	{
		ChangeState(Unloading);
	}

	public override void Update()
	{
		base.Update();
	}
	
	private void StateLoadingBegin()
	{
		Singleton<ResManager>.Instance.Load("Menu");
		Singleton<SceneManager>.Instance.LoadScene("ITitle", true);
	}
	
	private void StateLoadingUpdate()
	{
		if(Singleton<SceneManager>.Instance.IsSceneLoaded("ITitle") && Singleton<ResManager>.Instance.IsLoaded("Menu"))
			ChangeState(Playing);
	}
	
	private void StateLoadingEnd()
	{
		// The cast that follows requires the scene root's UserInterface component to be an ITitle,
		// or it throws InvalidCastException.
		m_ITitle = Singleton<SceneManager>.Instance.GetSceneRoot("ITitle").GetComponent<UserInterface>();
		Singleton<TextManager>.Instance.Add("Menu", string.Empty);
		((ITitle)m_ITitle).Refresh();
	}
	
	private void StateWaitingBegin()
	{	
	}
	
	private void StateWaitingUpdate()
	{
	}
	
	private void StateWaitingEnd()
	{		
	}	
	
	private void StatePlayingBegin()
	{
		m_ITitle.Play();
	}
	
	private void StatePlayingUpdate()
	{
		// When the title interface stops itself, the graph moves to Unloading. StatePlayingEnd
		// also calls Stop on the interface whenever Playing is left.
		if(m_ITitle.IsStopped())
			ChangeState(Unloading);
	}
	
	private void StatePlayingEnd()
	{
		m_ITitle.Stop();
	}	

	private void StateUnloadingBegin()
	{
		Singleton<LoadingManager>.Instance.Start(false);
		Singleton<SceneManager>.Instance.UnloadScene("ITitle");
	}
	
	private void StateUnloadingUpdate()
	{
		// The graph stops only once the scene is no longer loaded, and StateUnloadingEnd then
		// stops the loading screen.
		if(!Singleton<SceneManager>.Instance.IsSceneLoaded("ITitle"))
			StopState();
	}
	
	private void StateUnloadingEnd()
	{
		Singleton<LoadingManager>.Instance.Stop(false);
	}	
}
