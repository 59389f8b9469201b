/*
 * Loads a cutscene scene, plays the Cutscene component found under its root object and unloads it
 * again, as a state graph. Loading waits for the scene, LoadingCutscene waits for the component's
 * own loading, Playing runs it, and Unloading tears it down before StopState. The end callback
 * fires once, when the Cutscene reports finished, but the graph stays in Playing until the
 * Cutscene reports stopped. The root object is inactive except while Playing.
 */
using UnityEngine;

public class CutsceneObject : StateGraph {
	// Cutscene States
	private State Loading;
	private State Playing;
	private State LoadingCutscene;
	private State Unloading;
	
	// Cutscene Objects
	private GameObject m_ObjectRoot;
	private Cutscene m_Cutscene;
	
	private string m_strName;
	
	// Callbacks
	private CallBack m_Callback;
	/// <summary>
	/// Set only by the three-argument Play and never cleared, so a later two-argument Play still
	/// hands the earlier callback to the cutscene.
	/// </summary>
	private CallBackCutscene m_CallBackCutscene;
	       	
   	// Play 
   	private bool m_bIntro; 		// play intro
   	
   	
   	// Load
   	private AsyncOperation async;
   	private bool m_bCutscenePlaying;
   	/// <summary>
   	/// Becomes true once the scene has loaded and m_Cutscene has been found; until then Stop does
   	/// nothing.
   	/// </summary>
   	private bool m_bCutsceneLoaded;
	
    public CutsceneObject(string strLevel) {
		Loading = new State(this, "Loading", StateLoadingBegin, StateLoadingUpdate, StateLoadingEnd);
		LoadingCutscene = new State(this, "LoadingCutscene", StateLoadingCutsceneBegin, StateLoadingCutsceneUpdate, StateLoadingCutsceneEnd);
		Playing = new State(this, "Playing", StatePlayingBegin, StatePlayingUpdate, StatePlayingEnd);
		Unloading = new State(this, "Unloading", StateUnloadingBegin, StateUnloadingUpdate, StateUnloadingEnd);
		
		m_strName = strLevel;
	}

	public CallBack CallBackEnd {
		get {
			return m_Callback;
		}
	}

	public void Unload() {
		if (m_Cutscene != null) {
			m_Cutscene.Unload();
		}
		Singleton<SceneManager>.Instance.UnloadScene(m_strName);
	}

	// Play
	public void Play(CallBack callBack, bool bIntro) {
		// StatePlayingUpdate invokes m_Callback without a null check, so callBack must not be
		// null.
		m_Callback = callBack;
		m_bIntro = bIntro;
		
		ChangeState(Loading);		
	}	
	
	public void Play(CallBack callBack, CallBackCutscene callbackCutscene, bool bIntro) {
		m_CallBackCutscene = callbackCutscene;
		Play(callBack, bIntro);
	}	

	// Stop
	public void Stop(bool bExtro) {
		if (m_bCutsceneLoaded) {
			m_Cutscene.Stop(bExtro);
		}
	}
	
	public bool IsCutsceneFinished() {
		// True only in the span after the end callback has fired and before the Cutscene reports
		// stopped.
		return (!m_bCutscenePlaying && GetState() == Playing);
	}
	
	// Loaded
	public bool IsLoaded() {
		return GetState() != Loading;
	}
	
	// In Intro
	public bool IsInIntro() {
		return (m_Cutscene != null && m_Cutscene.IsInIntro());
	}
	
	// Paused
	public bool IsPaused() {
		return (m_Cutscene != null && m_Cutscene.IsPaused());
	}
		
	// State Loading
	private void StateLoadingBegin() {
		Singleton<SceneManager>.Instance.LoadScene(m_strName, true);
		m_bCutsceneLoaded = false;
	}
	
	private void StateLoadingUpdate() {
		if (Singleton<SceneManager>.Instance.IsSceneLoaded(m_strName)) {
			ChangeState(LoadingCutscene);
		}
	}
	
	private void StateLoadingEnd() {
		m_bCutsceneLoaded = true;
		// The scene's root object must carry the scene's name; the Cutscene component is taken
		// from the root, or else from a child that has one.
		m_ObjectRoot = GameObject.Find("/" + m_strName);
		m_Cutscene = m_ObjectRoot.GetComponent<Cutscene>();
		if (m_Cutscene == null) {
			m_Cutscene = m_ObjectRoot.GetComponentInChildren<Cutscene>();
		} 
		if (m_CallBackCutscene != null) {
			m_Cutscene.SetCallback(m_CallBackCutscene);
		}
		// Kept hidden until StatePlayingBegin activates it.
		m_ObjectRoot.SetActive(false);
	}
	
	// State Loading Cutscene
	private void StateLoadingCutsceneBegin() {
		m_Cutscene.Load();
	}
	
	private void StateLoadingCutsceneUpdate() {
		if (m_Cutscene.IsLoaded()) {
			ChangeState(Playing);	
		}
	}
	
	private void StateLoadingCutsceneEnd() {
		
	}
	
	// State Playing
	private void StatePlayingBegin() {
		m_Cutscene.Play(m_bIntro);
		m_ObjectRoot.SetActive(true);
		m_bCutscenePlaying = true;
	}
	
	private void StatePlayingUpdate() {
		// The flag makes the end callback fire once per play, with the cutscene name as its
		// argument.
		if (m_bCutscenePlaying && m_Cutscene.IsFinished()) {
			m_bCutscenePlaying = false;
			m_Callback(m_strName);	
		}
		
		// A stop can come from Stop(bExtro) or from the Cutscene itself; either way the graph
		// moves on to unloading.
		if (m_Cutscene.IsStopped()) {
			ChangeState(Unloading);
		}
	}
	
	private void StatePlayingEnd() {
		m_bCutscenePlaying = false;
		m_ObjectRoot.SetActive(false);
	}
	
	// State Unloading
	private void StateUnloadingBegin() {
		m_Cutscene.Unload();
	}
	
	private void StateUnloadingUpdate() {
		if (m_Cutscene.IsUnloaded()) {
			StopState();
		}
	}
	
	private void StateUnloadingEnd() {
		// The scene itself is unloaded only as the graph leaves Unloading, after the Cutscene
		// reports unloaded.
		Singleton<SceneManager>.Instance.UnloadScene(m_strName);
	}
}
