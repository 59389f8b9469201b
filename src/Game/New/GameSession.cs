/*
 * Drives one play session through a state graph. Launch builds the saved stage, Loading pulls in
 * the shared "Common" and "Episode1" data, LoadingStage loads the stage, and Playing updates and
 * draws it. Stop and GoToStage both pass through PrepareToUnload and UnloadingStage. After the
 * stage has unloaded, a pending GoToStage builds, saves and loads the next stage, while Stop goes
 * on to Unloading, which releases the shared data and ends the graph. The current stage, the
 * change flag and the target name are shared by these states, and stages are created by reflection
 * from a name-to-type table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class GameSession : StateGraph 
{
    /// <summary>
    /// The saved stage is stored as a key's position in this dictionary's sorted key order, not in
    /// the order of the Add calls below. Adding or renaming a stage can therefore shift the
    /// position that an existing save refers to.
    /// </summary>
    private	SortedDictionary<string, System.Type>	m_lstStage;

	protected State Loading;
	protected State LoadingStage;
	protected State Playing;
	protected State UnloadingStage;
	protected State Unloading;
	protected State PrepareToUnload;
		
	private Stage	m_Stage;
	private bool	m_bChangeStage;
	private string	m_nextStage;
	private float	m_fStartTime;
	
    public GameSession()
	{
        Loading = new State(this, "Loading", StateLoadingBegin, StateLoadingUpdate, StateLoadingEnd);
        LoadingStage = new State(this, "LoadingStage", StateLoadingStageBegin, StateLoadingStageUpdate, StateLoadingStageEnd);
        Playing = new State(this, "Playing", StatePlayingBegin, StatePlayingUpdate, StatePlayingEnd, StatePlayingGUI);
        UnloadingStage = new State(this, "UnloadingStage", StateUnloadingStageBegin, StateUnloadingStageUpdate, StateUnloadingStageEnd);
        Unloading = new State(this, "Unloading", StateUnloadingBegin, StateUnloadingUpdate, StateUnloadingEnd);
        PrepareToUnload = new State(this, "PrepareToUnload", StatePrepareToUnloadBegin, StatePrepareToUnloadUpdate, StatePrepareToUnloadEnd);

        m_lstStage = new SortedDictionary<string, System.Type>();
		// Add throws on a duplicate key, so each registered name must be distinct.
		m_lstStage.Add("Intro", typeof(Stage_Intro_P1));
		m_lstStage.Add(Stage_Bridge_P1.NAME, typeof(Stage_Bridge_P1));
		m_lstStage.Add(Stage_Bridge2_P1.NAME, typeof(Stage_Bridge2_P1));
		m_lstStage.Add(Stage_Raoul_P1.NAME, typeof(Stage_Raoul_P1));
		m_lstStage.Add(Stage_ElectricBox.NAME, typeof(Stage_ElectricBox));
		m_lstStage.Add(Stage_Vigirama.NAME, typeof(Stage_Vigirama));
		m_lstStage.Add(Stage_Red_P1.NAME, typeof(Stage_Red_P1));
		m_lstStage.Add(Stage_Ed_P2.NAME, typeof(Stage_Ed_P2));
		m_lstStage.Add(Stage_Clock.NAME, typeof(Stage_Clock));
		m_lstStage.Add(Stage_Ed2_P2.NAME, typeof(Stage_Ed2_P2));
		m_lstStage.Add(Stage_EdSafe.NAME, typeof(Stage_EdSafe));
		m_lstStage.Add(Stage_TheresaDesk.NAME, typeof(Stage_TheresaDesk));
		m_lstStage.Add(Stage_Suitcase.NAME, typeof(Stage_Suitcase));
		m_lstStage.Add(Stage_Sonia_P2.NAME, typeof(Stage_Sonia_P2));
		m_lstStage.Add(Stage_Bridge_P2.NAME, typeof(Stage_Bridge_P2));
		m_lstStage.Add(Stage_Bridge2_P2.NAME, typeof(Stage_Bridge2_P2));
		m_lstStage.Add(Stage_Raoul_P2.NAME, typeof(Stage_Raoul_P2));
		m_lstStage.Add(Stage_Digicode.NAME, typeof(Stage_Digicode));
		m_lstStage.Add(Stage_SoniaCell.NAME, typeof(Stage_SoniaCell));
		m_lstStage.Add(Stage_Raoul2_P2.NAME, typeof(Stage_Raoul2_P2));
		m_lstStage.Add(Stage_RingoToilet.NAME, typeof(Stage_RingoToilet));
		m_lstStage.Add(Stage_RingoCamera.NAME, typeof(Stage_RingoCamera));
		m_lstStage.Add(Stage_Bridge2_P3.NAME, typeof(Stage_Bridge2_P3));
		m_lstStage.Add(Stage_Sonia_P3.NAME, typeof(Stage_Sonia_P3));
		m_lstStage.Add(Stage_Ed_P3.NAME, typeof(Stage_Ed_P3));
		m_lstStage.Add(Stage_Ed2_P3.NAME, typeof(Stage_Ed2_P3));
		m_lstStage.Add(Stage_Carlos_P4.NAME, typeof(Stage_Carlos_P4));
		m_lstStage.Add(Stage_CarlosChest.NAME, typeof(Stage_CarlosChest));
		m_lstStage.Add(Stage_Tarot.NAME, typeof(Stage_Tarot));
		m_lstStage.Add(Stage_Red_P4.NAME, typeof(Stage_Red_P4));
		m_lstStage.Add(Stage_Bridge2_P4.NAME, typeof(Stage_Bridge2_P4));
		m_lstStage.Add(Stage_Bridge_P4.NAME, typeof(Stage_Bridge_P4));
		m_lstStage.Add(Stage_CarlosAlarm.NAME, typeof(Stage_CarlosAlarm));
		m_lstStage.Add(Stage_CarlosCards.NAME, typeof(Stage_CarlosCards));
		m_lstStage.Add(Stage_Credits_P4.NAME, typeof(Stage_Credits_P4));
	}
	
	
	
	public static string SAVED_STAGE_KEY = "iStage";

    public bool IsLoadingStage()
	{
		return (GetState() == LoadingStage);
	}
	
	public bool IsUnloadingStage()
	{
		return (GetState() == UnloadingStage);
	}

	/// <summary>
	/// Returns the zero-based position of value in the collection's enumeration order, or -1 if it
	/// is absent. For example, with keys "A", "B" and "C", the value "B" gives 1.
	/// </summary>
	static int getKeyIndexByValue(ICollection<string> coll, string value)
	{
		int i = 0;
		foreach(string key in coll)
		{
			if(key == value)
				return i;
			i++;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Inverse of getKeyIndexByValue: walks the keys until the counter reaches index. It returns
	/// null when no position matches, such as for a negative index or one at or past the count.
	/// </summary>
	static string getKeyValueByIndex(ICollection<string> coll, int index)
	{
		int i = 0;
		foreach(string key in coll)
		{
			if(i == index)
				return key;
			i++;
		}
		
		return null;
	}
	
	/// <summary>
	/// The key must be present, or the indexer throws. The type must also have a public constructor
	/// taking exactly one GameSession, since the constructor found is invoked with this session.
	/// </summary>
	void InstantiateStage(string key)
	{
	    System.Type type = m_lstStage[key];
		
		ConstructorInfo constructorInfo = type.GetConstructor(new System.Type[]{typeof(GameSession)});
		m_Stage = (Stage)constructorInfo.Invoke(new object[]{this});
	}
	
	public void Launch(string strSave = "")
	{
        // The stage is built before entering Loading, because StateLoadingStageBegin calls Load on
        // m_Stage without checking it.
        InstantiateStage(getKeyValueByIndex(m_lstStage.Keys, Singleton<SaveManager>.Instance.GetSavedData(SAVED_STAGE_KEY)));
		ChangeState(Loading);
	}
	
	public void Stop()
	{
		// Clearing the flag makes StateUnloadingStageUpdate go on to Unloading instead of building
		// another stage.
		m_bChangeStage = false;
		ChangeState(PrepareToUnload);
	}
	
	public void GoToStage(string stageName)
	{
	    // An unknown name only logs a warning and leaves the current state untouched.
	    if (m_lstStage.ContainsKey(stageName))
		{
			m_bChangeStage = true;
			m_nextStage = stageName;
			ChangeState(PrepareToUnload);
		}
		else
		{
			Debug.LogWarning("stage "+stageName+" not found");
		}
	}
	
	public override void Update()
	{
		// The dialog and cutscene managers are ticked every frame before the state graph, whatever
		// state is current.
		Singleton<DialogManager>.Instance.Update();
		Singleton<CutsceneManager>.Instance.Update();
		
		base.Update();
	}
	
	private void StateLoadingBegin()
	{
		// Sound stays muted while the shared data loads and is unmuted in StateLoadingEnd.
		Singleton<SoundManager>.Instance.MuteAllImmediate(true);
		Singleton<LoadingManager>.Instance.Start(false);
        Singleton<ResManager>.Instance.Load("Common");
		Singleton<ResManager>.Instance.Load("Episode1");
		Singleton<RewardManager>.Instance.Load();
		Singleton<DialogManager>.Instance.Load();
	}
	
	private void StateLoadingUpdate()
	{		
		if(Singleton<DialogManager>.Instance.IsLoaded() && Singleton<ResManager>.Instance.IsLoaded("Common") && Singleton<ResManager>.Instance.IsLoaded("Episode1")&& Singleton<RewardManager>.Instance.IsLoaded())
			ChangeState(LoadingStage);
	}

	private void StateLoadingEnd()
	{
		// Runs only after StateLoadingUpdate has seen the reward data loaded, so Initialize never
		// sees unloaded data.
		Singleton<RewardManager>.Instance.Initialize();
		Singleton<TextManager>.Instance.Add("Episode1", string.Empty);
		Singleton<TextManager>.Instance.Add("Common", string.Empty);
		Singleton<SoundManager>.Instance.MuteAllImmediate(false);
	}

	private void StateLoadingStageBegin()
	{
		Singleton<SoundManager>.Instance.MuteAllImmediate(true);
		m_Stage.Load();
		m_fStartTime = Time.time;
	}
	
	private void StateLoadingStageUpdate()
	{
		m_Stage.Update();
		// A stage stays in LoadingStage for more than 1.1 seconds even if it is ready sooner. For
		// example, a stage loaded after 0.4 s still waits until the elapsed time passes 1.1 s.
		if(Time.time - m_fStartTime > 1.1f && m_Stage.IsLoaded())
			ChangeState(Playing);
	}
	
	private void StateLoadingStageEnd()
	{
		Singleton<SoundManager>.Instance.MuteAllImmediate(false);
		Singleton<LoadingManager>.Instance.Stop(true);
	}
	
	private void StatePlayingBegin()
	{
		m_Stage.Play();
	}
	
	private void StatePlayingUpdate()
	{
		m_Stage.Update();
	}
	
	private void StatePlayingEnd()
	{
	}
	
	private void StatePlayingGUI()
	{
		m_Stage.OnGUI();
	}
	
	private void StateUnloadingStageBegin()
	{
		Singleton<LoadingManager>.Instance.Start(false);
		m_Stage.Unload();
	}
	
	private void StateUnloadingStageUpdate()
	{
		// The stage keeps being updated while unloading so that its unload can progress until
		// IsUnloaded reports true.
		m_Stage.Update();
		
		if(m_Stage.IsUnloaded())
		{
			if (m_bChangeStage)
			{
				InstantiateStage(m_nextStage);
				// The credits stage is never saved, so a later Launch resumes the last stage saved
				// before it.
				if(m_nextStage != Stage_Credits_P4.NAME)
					Singleton<SaveManager>.Instance.SaveData(SAVED_STAGE_KEY, getKeyIndexByValue(m_lstStage.Keys, m_nextStage), true);
				ChangeState(LoadingStage);
    			}
			else
			{
				ChangeState(Unloading);
			}
		}
	}

	private void StateUnloadingStageEnd()
	{		
	}

	private void StateUnloadingBegin()
	{
		Singleton<TextManager>.Instance.Remove("Episode1",string.Empty);
		Singleton<TextManager>.Instance.Remove("Common",string.Empty);
		Singleton<DialogManager>.Instance.Unload();
		Singleton<RewardManager>.Instance.Unload();
		Singleton<ResManager>.Instance.Unload("Common");
		Singleton<ResManager>.Instance.Unload("Episode1");
	}
	
	private void StateUnloadingUpdate()
	{
		// StopState ends the whole session graph once both shared bundles report unloaded.
		if(Singleton<ResManager>.Instance.IsUnloaded("Common") && Singleton<ResManager>.Instance.IsUnloaded("Episode1"))
		    StopState();
	}
	
	private void StateUnloadingEnd()
	{
		Singleton<LoadingManager>.Instance.Stop(false);
	}

	private void StatePrepareToUnloadBegin()
	{
		Singleton<LoadingManager>.Instance.Start(true);
		Singleton<SoundManager>.Instance.Mute(1.0f);
		// Popups are stopped before the stage starts unloading.
		Singleton<PopupManager>.Instance.Stop();
	}
	
	private void StatePrepareToUnloadUpdate()
	{
		// Unloading the stage begins only after LoadingManager reports that it is playing.
		if(Singleton<LoadingManager>.Instance.IsPlaying())
			ChangeState(UnloadingStage);
	}
	
	private void StatePrepareToUnloadEnd()	
	{		
	}
	
	public void Save(int idStage, int iStep, int[] triggers)
	{
	}
}
