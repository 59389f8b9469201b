/*
 * Runs one game level as a state graph: loading its resources, scenes and dialogs, playing it,
 * running dialogs, cutscenes, popups and rewards on top of it, then unloading it. The public calls
 * Load, LaunchLevel and Unload switch states, and each state's Begin, Update and End handlers do
 * the work. Subclasses override the protected virtual hooks to script the level and call the
 * Launch and Stop helpers, whose callbacks return the graph to Level. Update also fires timed
 * actions queued with WaitAndDo before the base graph update. The level component found during
 * loading is shared by almost every state handler, so any state that touches it must come after
 * loading has finished.
 */
using System.Collections.Generic;

using UnityEngine;

public class Stage : StateGraph
{
	/// <summary>
	/// Builds the nine states; only Level is a StateP, which also takes pause, resume and GUI
	/// handlers.
	/// </summary>
	public Stage(GameSession gameSession)
	{
		m_gameSession = gameSession;
		
		Waiting = new State( this, "Waiting", new StateMethod(this.StateWaitingBegin), new StateMethod(this.StateWaitingUpdate), new StateMethod(this.StateWaitingEnd) );
		Level = new StateP( this, "Level", new StateMethod(this.StateLevelBegin), new StateMethod(this.StateLevelUpdate), new StateMethod(this.StateLevelEnd), new StateMethod(this.StateLevelBeginPause), new StateMethod(this.StateLevelEndPause), new StateMethod(this.StateLevelGUI) );
		Loading = new State( this, "Loading", new StateMethod(this.StateLoadingBegin), new StateMethod(this.StateLoadingUpdate), new StateMethod(this.StateLoadingEnd) );
		Unloading = new State( this, "Unloading", new StateMethod(this.StateUnloadingBegin), new StateMethod(this.StateUnloadingUpdate), new StateMethod(this.StateUnloadingEnd) );
		Cutscene = new State( this, "Cutscene", new StateMethod(this.StateCutsceneBegin), new StateMethod(this.StateCutsceneUpdate), new StateMethod(this.StateCutsceneEnd) );
		DialogInGame = new State( this, "DialogInGame", new StateMethod(this.StateDialogInGameBegin), new StateMethod(this.StateDialogInGameUpdate), new StateMethod(this.StateDialogInGameEnd) );
		Dialog = new State( this, "Dialog", new StateMethod(this.StateDialogBegin), new StateMethod(this.StateDialogUpdate), new StateMethod(this.StateDialogEnd) );
		HUD = new State( this, "HUD", new StateMethod(this.StateHUDBegin), new StateMethod(this.StateHUDUpdate), new StateMethod(this.StateHUDEnd) );
		Reward = new State( this, "Reward", new StateMethod(this.StateRewardBegin), new StateMethod(this.StateRewardUpdate), new StateMethod(this.StateRewardEnd) );
	}
	
	public string strName { get { return m_strName; } }
	
	// Accesseurs qui doivent être redéfinis
	protected virtual void OnLevelBegin() {}
	protected virtual void OnLevelUpdate() {}
	protected virtual void OnLoadingBegin() {}
	protected virtual void OnLevelEnd() {}
	
	public virtual void OnMinigamePlay(string mgName) {}
	public virtual void OnMinigameSignal(string mgName, string signal) {}
	public virtual void OnMinigameQuit(string mgName) {}
	public virtual void OnMinigameSucceded(string mgName) {}
	public virtual void OnMinigamePreSucceded(string mgName) {}
	public virtual void OnMinigamePreQuit(string mgName) {}
	
	// Les actions ci-dessous peuvent également être redéfinies pour ordonner une action spécifique après la fin du dialogue/cutscene/action
	protected virtual void OnDialogBegin(string strDialog) {}
	/// <summary>
	/// The default resumes the paused level; an override that skips StopDialogInGame leaves the
	/// level paused.
	/// </summary>
	protected virtual void OnDialogInGameEnd(string strDialog) { StopDialogInGame(strDialog); }
	/// <summary>
	/// The default returns to Level; an override must call StopDialog itself or the graph stays in
	/// Dialog.
	/// </summary>
	protected virtual void OnDialogEnd(string strDialog) { StopDialog(strDialog); }
	protected virtual void OnInteractiveDialogSucceded(string strDialog, int nbFail) {}
	protected virtual void OnInteractiveDialogFailed(string strDialog, int nbFail) {}
	protected virtual void OnCutsceneBegin(string strDialog) {}
	protected virtual void OnCutsceneUpdate(string strCutscene) {}
	protected virtual void OnCutsceneMessage(string strCutscene, string strMessage) {}
	protected virtual void OnCutsceneEnd(string strDialog) {}
	protected virtual void OnActionBegin(string strDialog) {}
	protected virtual void OnActionEnd(string strAct) {}
	protected virtual void OnHUDEnd(string strName, int iAnswer) {}
	
	public virtual void OnGetObject(string strName) {}
	public virtual void OnChangeCamera(string strCamera) {}
	
	/// <summary>
	/// Clicks count only in Level. Setting m_bCancelClickSound mutes the click sound for the next
	/// handled click only, as it is cleared right away.
	/// </summary>
	public void OnInteractiveObjectClick(GameObject objClick)
	{
		if (m_State == Level)
		{
			_OnInteractiveObjectClick(objClick);
			if (m_bCancelClickSound == true)
				m_bCancelClickSound = false;
			else
				SoundManager.Instance.PlaySound("Click");
		}
	}
	protected virtual void _OnInteractiveObjectClick(GameObject objClick) {}
	
	/// <summary>
	/// Step and trigger storage is left to subclasses; loading sets step 0 and triggers {0}.
	/// </summary>
	protected virtual int GetStep() { return 0; }
	protected virtual int[] GetTriggers() { return null; }
	protected virtual void SetStep(int iStep) {}
	protected virtual void SetTriggers(int[] iTriggers) {}
	
	
	// Tache de fond
	public void Load() { ChangeState(Loading); }
	public bool IsLoaded() { return GetState() == Waiting; }
	public void LaunchLevel() { ChangeState(Level); }
	public bool IsUnloaded() { return IsStopped(); }
	public void Unload() { ChangeState(Unloading); }

	// Tache de fond
	protected void PlayAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3.0f, float fVolume = 1.0f)
	{
		if (bSFX == true && m_strAmbienceSFX != null)
			SoundManager.Instance.PlaySound(m_strAmbienceSFX, true, fVolume, fFade);
		if (bMusic == true && m_strAmbienceMusic != null)
			SoundManager.Instance.PlaySound(m_strAmbienceMusic, true, fVolume, fFade);
	}
	
	protected void StopAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3.0f)
	{
		if (bSFX == true && m_strAmbienceSFX != null)
			SoundManager.Instance.StopSound(m_strAmbienceSFX, fFade);
		if (bMusic == true && m_strAmbienceMusic != null)
			SoundManager.Instance.StopSound(m_strAmbienceMusic, fFade);
	}
	
	/// <summary>
	/// Same as StopAmbiance with a zero fade.
	/// </summary>
	protected void StopImmediateAmbiance(bool bSFX = true, bool bMusic = true)
	{
		if (bSFX == true && m_strAmbienceSFX != null)
			SoundManager.Instance.StopSound(m_strAmbienceSFX, 0.0f);
		if (bMusic == true && m_strAmbienceMusic != null)
			SoundManager.Instance.StopSound(m_strAmbienceMusic, 0.0f);
	}
	/// <summary>
	/// Mute and Unmute only change volume to 0 or 1, so sounds keep their place and can be faded
	/// back in.
	/// </summary>
	protected void MuteAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3.0f)
	{
		ChangeVolumeAmbiance(0, fFade, bSFX, bMusic);
	}
	protected void UnmuteAmbiance(bool bSFX = true, bool bMusic = true, float fFade = 3.0f)
	{
		ChangeVolumeAmbiance(1, fFade, bSFX, bMusic);
	}
	protected void ChangeVolumeAmbiance(float fVolume, float fFade = 3.0f, bool bSFX = true, bool bMusic = true)
	{
		if (bSFX == true && m_strAmbienceSFX != null)
			SoundManager.Instance.ChangeVolume(m_strAmbienceSFX, fVolume, fFade);
		if (bMusic == true && m_strAmbienceMusic != null)
			SoundManager.Instance.ChangeVolume(m_strAmbienceMusic, fVolume, fFade);
	}
	// Tache de fond
	public virtual void Play()
	{
		PlayAmbiance();
		LaunchLevel();
	}
	
	public virtual void ClueAnalysed(string clueKey)
	{
	}

    public virtual void NotepadLeft() 
	{
	}

	// Les fonctions et actions dans le niveau
	protected void LaunchDialog(string strDialog)
	{
		m_strDialog = strDialog;
		ChangeState(Dialog);
	}
	
	/// <summary>
	/// Unlike LaunchDialog, this leaves the graph in its current state and pauses the level
	/// component directly; OnDialogInGameEnd resumes it.
	/// </summary>
	public void LaunchDialogInGame(string strDialog)
	{
		m_Level.Pause();
		DialogManager.Instance.LaunchDialog(strDialog, new CallBack(this.OnDialogInGameEnd), null, null, new CallBackCutscene(this.OnCutsceneMessage));
	}
	
	protected void StopDialogInGame(string strDialog)
	{
		m_Level.UnPause();
	}
	
	protected void StopDialog(string strDialog)
	{
		ChangeState(Level);
	}
	
	// Les fonctions et actions dans le niveau
	protected void LaunchCutscene(string strCutscene, bool bIntro=false)
	{
		m_strCutscene = strCutscene;
		ChangeState(Cutscene);
	}
	
	protected void StopCutscene(string strCutscene)
	{
		// Only the running cutscene can return the graph to Level; any other name just logs a
		// warning.
		if (m_strCutscene == strCutscene)
		{
			ChangeState(Level);
		}
		else
		{
			Debug.LogWarning("StopCutscene : " + strCutscene + " isn't the current cutscene");
		}
	}
	
	/// <summary>
	/// Every popup variant reports its answer through OnHUDEnd and moves to HUD; the override
	/// should call StopHUD to close the popup and return to Level.
	/// </summary>
	protected void LaunchPopup(string strText, Vector2 v)
	{
		PopupManager.Instance.LaunchPopUp(strText, m_strName, new CallBackPopup(this.OnHUDEnd), v);
		ChangeState(HUD);
	}
	protected void LaunchPopup(string strText)
	{
		PopupManager.Instance.LaunchPopUp(strText, m_strName, new CallBackPopup(this.OnHUDEnd));
		ChangeState(HUD);
	}
	protected void LaunchPopupYesNo(string strText, Vector2 v)
	{
		PopupManager.Instance.LaunchPopUpYesNo(strText, m_strName, new CallBackPopup(this.OnHUDEnd), v);
		ChangeState(HUD);
	}
	protected void LaunchPopupYesNo(string strText)
	{
		PopupManager.Instance.LaunchPopUpYesNo(strText, m_strName, new CallBackPopup(this.OnHUDEnd));
		ChangeState(HUD);
	}
	protected void LaunchPopupCustom(string strText, Vector2 v, string[] strAnswer)
	{
		PopupManager.Instance.LaunchPopUpCustom(strText, m_strName, new CallBackPopup(this.OnHUDEnd), strAnswer, v);
		ChangeState(HUD);
	}
	protected void LaunchPopupCustom(string strText, string[] strAnswer)
	{
		PopupManager.Instance.LaunchPopUpCustom(strText, m_strName, new CallBackPopup(this.OnHUDEnd), strAnswer);
		ChangeState(HUD);
	}
	
	protected void StopHUD(string strPopup)
	{
		PopupManager.Instance.ExitPopUp(strPopup);
		ChangeState(Level);
	}
	
	protected void LaunchTutorial(string strTuto)
	{
	}
	
	/// <summary>
	/// Queues a one-shot action that runs fTime seconds from now on a later Update; the list is
	/// created on first use.
	/// </summary>
	protected void WaitAndDo(float fTime, ActionMethod action)
	{
		if (m_lstAction == null)
			m_lstAction = new List<StageAction>();
		m_lstAction.Add( new StageAction(fTime, action) );
	}
		
	public override void Update()
	{
		// Update de waitAndDo
		if (m_lstAction != null)
		{
			StageAction actionDelete = null;
			// Iterates over a copy so an action's callback can queue another WaitAndDo without
			// breaking the loop.
			foreach( StageAction action in m_lstAction.ToArray() )
			{
				action.Update();
				
				if (action.IsStopped() == true)
					actionDelete = action;
			}
			// Only the last finished action is removed per frame; others that finished stay until
			// later frames but do not run again, since they are flagged as stopped.
			if (actionDelete != null)
			{
				// Il n'y a qu'un seul waitAndDo à supprimer par update
				m_lstAction.Remove(actionDelete);
			}
		}
		
		// On peut mettre à jour les étapes du niveau
		base.Update();
	}

	public override void Pause(bool bPause)
	{
		base.Pause(bPause);
	}
	
	/// <summary>
	/// Returns true for an empty dialog list, so stages without dialogs finish loading once the
	/// scene is ready.
	/// </summary>
	private bool IsDialogLoaded()
	{
		foreach(string strDialog in m_aDialog)
			if (DialogManager.Instance.IsDialogLoaded(strDialog) == false)
				return false;
		return true;
	}

	// Les actions des états
	private void StateLoadingBegin()
	{
		OnLoadingBegin();
		
		ResManager.Instance.Load(m_strName);
		if (m_strCommonName != string.Empty)
			ResManager.Instance.Load(m_strCommonName);
		
		SceneManager.Instance.LoadScene(m_strLevel, true);
		SceneManager.Instance.LoadScene("LevelCommon", true);
		
		// Permet de savoir si l'on a déjà chargé l'environnement, fonction du loading
		m_bSceneLoaded = false;
	}
	
	private void StateLoadingUpdate()
	{
		// Si les ressources de la scène sont chargées
		if (ResManager.Instance.IsLoaded(m_strName))
		{
			// An empty m_strCommonName means there is no common resource set to wait for.
			if (m_strCommonName == string.Empty ||
				ResManager.Instance.IsLoaded(m_strCommonName))
			{
				// m_bSceneLoaded makes this setup run once, on the first frame where resources are
				// ready and no scene is loading.
				if (SceneManager.Instance.IsLoading() == false && m_bSceneLoaded == false)
				{
					GameObject levelCommon = GameObject.Find("LevelCommon");
					// Every direct child of LevelCommon is deactivated as soon as the scene is
					// ready.
					foreach (Transform child in levelCommon.transform)
					{
					    child.gameObject.SetActive(false);
					}

					m_bSceneLoaded = true;

					// Il faut donc initialiser le DialogManager
					DialogManager.Instance.Initialize();
					
					// The leading "/" looks up a root object whose name matches m_strLevel;
					// m_Level, taken from it, is used by later states.
					m_RootLevel = GameObject.Find("/" + m_strLevel);
					// Le composant qui permet de gèrer le niveau
					m_Level = m_RootLevel.GetComponent<LevelBase>();
					// On le cherche éventuellement dans les enfants si besoin
					if (m_Level == null)
						m_Level = m_RootLevel.GetComponentInChildren<LevelBase>();
							
					// Gestion des dialogues
					foreach(string strDialog in m_aDialog)
					{
						// On peut charger les dialogues asynchrones...
						DialogManager.Instance.LoadDialog(strDialog);
					}
				}
			}
		}
		
		// Si l'environnement a bien été chargé et que les dialogues également
		if (m_bSceneLoaded == true && IsDialogLoaded())
		{
			ChangeState(Waiting);
		}
	}

	/// <summary>
	/// Runs when leaving Loading: registers text groups, ties the level component to this stage,
	/// calls OnLevelAdded, then resets step and triggers to their start values.
	/// </summary>
	private void StateLoadingEnd()
	{
		// On peut créer le groupe de dialoque
		TextManager.Instance.Add(m_strName, string.Empty);
		
		// On créer le groupe de dialoque par d'éventuelle ressource commune
		if (m_strCommonName != string.Empty)
			TextManager.Instance.Load(m_strCommonName, string.Empty);
		
		// On met la scene en tant que scène courante
		m_Level.SetStage(this);

		OnLevelAdded();

		// Au chargement, on commence au step 0
		SetStep(0);
		SetTriggers(new int[1]{ 0 });
	}

	// Automatiquement appelé par StateLoading.End
	protected virtual void OnLevelAdded()
	{
	}
	
	//---------------
	// Accès autorisés
	
	// Waiting
	private void StateWaitingBegin()
	{
	}
	private void StateWaitingUpdate()
	{
	}
	private void StateWaitingEnd()
	{
	}
	
	// Level
	private void StateLevelBeginPause()
	{
		m_Level.Pause();
	}
	private void StateLevelEndPause()
	{
		m_Level.Play(false);
	}	
	
	/// <summary>
	/// Only the first entry plays the intro. With an intro animation, OnLevelBegin waits for
	/// OnIntroAnimEnd; without one, it runs from WaitAndDo on a later frame. Later returns to
	/// Level, after dialogs, cutscenes or popups, call OnLevelBegin at once each time.
	/// </summary>
	private void StateLevelBegin()
	{
		m_Level.Play(m_playIntroLevel);
		
		if( m_playIntroLevel ) { m_playIntroLevel = false; if( m_Level.introAnimation == null ) WaitAndDo(0.0f, OnLevelBegin); } else OnLevelBegin();
		
		Notepad notepad = (m_Level.gameObject.GetComponent(typeof(Notepad)) as Notepad);
		if (notepad != null)
			notepad.enabled = true;
		
		HUD hud = (m_Level.gameObject.GetComponent(typeof(HUD)) as HUD);
		if (hud)
			hud.enabled = true;
	}
	
	public virtual void OnIntroAnimEnd()
	{
		OnLevelBegin();
	}
	
	public virtual void OnExtroAnimEnd()
	{
	}
	
	public virtual void onAnimationStateEnd(string animName)
	{
	}
	
	private void StateLevelUpdate()
	{
		OnLevelUpdate();
	}
	private void StateLevelGUI()
	{
	}

	/// <summary>
	/// Hides the notepad and HUD whenever Level is left. Unless m_StateBegin is Unloading, the
	/// level is paused, with true passed only for DialogInGame or HUD.
	/// </summary>
	private void StateLevelEnd()
	{
		Notepad notepad = (m_Level.gameObject.GetComponent(typeof(Notepad)) as Notepad);
		if (notepad != null)
			notepad.enabled = false;
			
		HUD hud = (m_Level.gameObject.GetComponent(typeof(HUD)) as HUD);
		if (hud)
			hud.enabled = false;
		
		if (m_StateBegin != Unloading)
		{
			m_Level.Pause(m_StateBegin == DialogInGame || m_StateBegin == HUD);
		}
					
		OnLevelEnd();
	}
	
	// Lancé par l'action mini-jeu
	protected void LaunchReward(string strNextLevel)
	{
		m_strNextLevel = strNextLevel;
		ChangeState(Reward);
	}
	
	
	// Reward
	private void StateRewardBegin()
	{
		m_Level.FadeRenderTexture(LevelBase.MG_FADE_END);
		RewardManager.Instance.LaunchMgReward(OnRewardEnd);
	}
	
	private void OnRewardEnd()
	{
		m_Level.FadeRenderTexture(LevelBase.MG_FADE_START);
		
		m_gameSession.GoToStage(m_strNextLevel);
	}
	
	private void StateRewardUpdate()
	{
	}
	private void StateRewardEnd()
	{
	}
	
	// HUD
	private void StateHUDBegin()
	{
	}
	private void StateHUDUpdate()
	{
	}
	private void StateHUDEnd()
	{
	}
	
	// DialogInGame
	private void StateDialogInGameBegin()
	{
	}
	private void StateDialogInGameUpdate()
	{
	}
	private void StateDialogInGameEnd()
	{
	}
	
	// Cutscene
	private void StateCutsceneBegin()
	{
		CutsceneManager.Instance.PlayCutscene(m_strCutscene, new CallBack(this.OnCutsceneEnd), new CallBackCutscene(this.OnCutsceneMessage), false);
	}
	private void StateCutsceneUpdate()
	{
		OnCutsceneUpdate(m_strCutscene);
	}
	private void StateCutsceneEnd()
	{
		CutsceneManager.Instance.StopCutscene(m_strCutscene, false);
	}
	
	// Dialog
	private void StateDialogBegin()
	{
		DialogManager.Instance.LaunchDialog(m_strDialog, new CallBack(this.OnDialogEnd), new SuccessCallBack(OnInteractiveDialogSucceded), new SuccessCallBack(OnInteractiveDialogFailed), new CallBackCutscene(this.OnCutsceneMessage));
	}
	private void StateDialogUpdate()
	{
	}
	private void StateDialogEnd()
	{
		DialogManager.Instance.StopDialog(m_strDialog);
	}

	 
	// Unloading
	private void StateUnloadingBegin()
	{
		Pause(false);
		
		if (m_strCommonName != string.Empty)
		{
			TextManager.Instance.Remove(m_strCommonName, string.Empty);
			ResManager.Instance.Unload(m_strCommonName);
		}
		TextManager.Instance.Remove(m_strName, string.Empty);
		ResManager.Instance.Unload(m_strName);

		SoundManager.Instance.Stop();
		PopupManager.Instance.Stop();
		
		m_Level.Unload();

		SceneManager.Instance.UnloadScene(m_strLevel);
		SceneManager.Instance.UnloadScene("LevelCommon");

		foreach(string strDialog in m_aDialog)
		{
			DialogManager.Instance.UnloadDialog(strDialog);
		}
	}
	
	/// <summary>
	/// Waits for the stage's resources, and the common set if there is one, then stops the graph so
	/// IsUnloaded returns true.
	/// </summary>
	private void StateUnloadingUpdate()
	{
		if ( (ResManager.Instance.IsUnloaded(m_strName)) &&
			(m_strCommonName == string.Empty || ResManager.Instance.IsUnloaded(m_strCommonName)) )
		{
			StopState();
		}
	}

	private void StateUnloadingEnd()
	{
	}
	
	
	/// <summary>
	/// Stops the whole game session, not only this stage's graph.
	/// </summary>
	public void Stop()
	{
		m_gameSession.Stop();
	}
	
	protected void Save(int iStep)
	{
	}
	
	// Les états d'un stage
	protected State Loading;
	protected State Waiting;
	protected State Unloading;
	protected State Level;
	protected State Cutscene;
	protected State Dialog;
	protected State DialogInGame;
	protected State HUD;
	protected State Reward;

	
	// Le niveau
	protected string m_strLevel;
	protected string m_strNextLevel;
	protected string m_strPreviousLevel;
	/// <summary>
	/// Empty means no common resource set; every load and unload check tests for string.Empty, not
	/// null.
	/// </summary>
	protected string m_strCommonName = string.Empty;
	protected string m_strName;
	private string m_strDialog;
	private string m_strCutscene;
	protected GameObject m_RootLevel;
	protected LevelBase m_Level;
	/// <summary>
	/// Null until the first WaitAndDo, which Update checks before firing actions.
	/// </summary>
	private List<StageAction> m_lstAction = null;
	/// <summary>
	/// Dialog names loaded during Loading and unloaded during Unloading; subclasses fill it before
	/// Load.
	/// </summary>
	protected readonly List<string> m_aDialog = new List<string>();
	protected string m_strAmbienceSFX = null;
	protected string m_strAmbienceMusic = null;
	/// <summary>
	/// Cleared on the first entry into Level, so the intro plays once per stage instance.
	/// </summary>
	protected bool m_playIntroLevel = true;
	protected GameSession m_gameSession;
	/// <summary>
	/// One-shot flag for OnInteractiveObjectClick, usually set from _OnInteractiveObjectClick.
	/// </summary>
	protected bool m_bCancelClickSound;
	private bool m_bSceneLoaded;
}

/// <summary>
/// One-shot timer: created at t=10 with fTime 2, it fires on the first Update where Time.time is
/// greater than 12, then reports stopped and never fires again.
/// </summary>
public class StageAction
{
	public StageAction(float fTime, ActionMethod action)
	{
		m_fTime = fTime;
		m_Action = action;
		m_fStartTime = Time.time;
		m_bStop = false;
	}
	
	public void Update()
	{
		if (m_bStop == false)
			if (Time.time - m_fStartTime > m_fTime)
			{
				m_bStop = true;
				m_Action();
			}
	}
	
	public bool IsStopped() { return m_bStop; }
	
	private float m_fTime;
	private float m_fStartTime;
	private ActionMethod m_Action;
	private bool m_bStop;
}
