/*
 * Drives the clock puzzle: open the upper door, inspect hour and key, open the lower door, fix
 * four gears, then play the bird minigame. An in-memory step (0 to 4) and per-item flags decide
 * which of interactive objects 0 to 8 are enabled. Every step change calls
 * `setActivationForStepState`. That method uses the GameObjects looked up in `Play`, so `Play`
 * must run before any step change or minigame callback. The step and flags are not saved; only
 * completion of the bird minigame is written under NAME.
 */
using UnityEngine;

public class Stage_Clock : Stage
{
	public static string LEVEL_NAME = "Clock";
	public static string PHASE = "P2";
	public static string NAME = PHASE + "_" + LEVEL_NAME;
		
	private GameObject m_keyGo;
	/// <summary>
	/// Found by name in `Play`; each one is shown once its matching gear minigame is pre-succeeded.
	/// </summary>
	private GameObject m_engrenage1OkGO,m_engrenage2OkGO,m_engrenage3OkGO,m_engrenage4OkGO;
	private bool m_engrenage1Ok = false, m_engrenage2Ok = false, m_engrenage3Ok = false, m_engrenage4Ok = false;
	private bool m_hourOk = false, m_keyOk = false;
		
	private bool m_bIntroPlayed = false;
	private bool m_bCoucouPlayed = false;
	
	/// <summary>
	/// Backing value for `m_step`; always set through the property so activation is refreshed.
	/// </summary>
	private int mm_step = 0;
		
	
	public Stage_Clock(GameSession game):base(game)
	{
		m_strLevel = "MG" + LEVEL_NAME;
		m_strName = NAME;
		m_strAmbienceMusic = "Ed_Ambience";
		m_aDialog.Add("intro");
		m_aDialog.Add("hour");
		m_aDialog.Add("key");
		m_aDialog.Add("open_door");
		m_aDialog.Add("coucou_open");
		m_aDialog.Add("bullet");
		
	}
	
	protected int m_step
	{
		get
		{
			return mm_step;
		}
		set
		{
			Debug.Log("set step " + value);
			mm_step = value;
			setActivationForStepState();
		}
	
	}
	
	private void setActivationForStepState()
	{
		// Object 0 is enabled only at step 0, objects 1 and 2 only at step 1, and object 3 only at
		// step 2. Objects 4 to 7 are enabled from step 3 until their own gear is done, and object
		// 8 only at step 4. Object 2 also hides once the key is taken.
		int step = m_step;
	
		m_keyGo.SetActive(!m_keyOk);
		m_engrenage1OkGO.SetActive(m_engrenage1Ok);
		m_engrenage2OkGO.SetActive(m_engrenage2Ok);
		m_engrenage3OkGO.SetActive(m_engrenage3Ok);
		m_engrenage4OkGO.SetActive(m_engrenage4Ok);
		
		m_Level.SetInteractiveObjectActive(0,	(step == 0));
		m_Level.SetInteractiveObjectActive(1,	(step > 0 && m_step < 2));
		m_Level.SetInteractiveObjectActive(2,	(step > 0 && m_step < 2 && !m_keyOk));
		m_Level.SetInteractiveObjectActive(3,	(step == 2));
		m_Level.SetInteractiveObjectActive(4,	(step > 2 && !m_engrenage1Ok));
		m_Level.SetInteractiveObjectActive(5,	(step > 2 && !m_engrenage2Ok));
		m_Level.SetInteractiveObjectActive(6,	(step > 2 && !m_engrenage3Ok));
		m_Level.SetInteractiveObjectActive(7,	(step > 2 && !m_engrenage4Ok));
		m_Level.SetInteractiveObjectActive(8,	(step == 4));
		
	}
	
	public override void Play()
	{
		base.Play();
		m_keyGo = GameObject.Find("Cle");
		m_engrenage1OkGO = GameObject.Find("Engrenage1small_Anim");
		m_engrenage2OkGO = GameObject.Find("Engrenage2Small_Anim");
		m_engrenage3OkGO = GameObject.Find("Engrenage3Small_Anim");
		m_engrenage4OkGO = GameObject.Find("Engrenage4Small_Anim");
		
		setActivationForStepState();
	}
	
	protected override void OnLevelBegin()
	{
		if (!m_bIntroPlayed)
		{
			m_bIntroPlayed = true;
			LaunchDialogInGame("intro");
		}
	}
	
	
	public override void onAnimationStateEnd(string animName)
	{
		switch (animName)
		{
			case "Hublot_Open":
				// Step 1 is reached when the "Hublot_Open" animation finishes, not on the click
				// that starts it.
				m_step = 1;
				break;
			case "Bird_Open":
				LaunchDialogInGame("coucou_open");
				// Reached only after all four gears: `EngrenageOk` plays "Bird_Open", and its end
				// enables object 8.
				m_step = 4;
				break;
			case "Porte_Open":
				LaunchDialogInGame("open_door");
				break;
		}
	}
	
	public override void OnMinigamePlay(string mgName)
	{
		if (mgName == "Bird" && !m_bCoucouPlayed)
		{
			m_bCoucouPlayed = true;
			LaunchDialogInGame("bullet");
		}
	}
	
	public override void OnMinigamePreSucceded(string mgName)
	{
		switch (mgName)
		{
			case "Engrenage1" :
				// Each gear case sets its flag and refreshes the objects, so the solved-gear model
				// appears and that gear's object is disabled. It then calls `RenderLevelToTexture`
				// before the success callback.
				m_engrenage1Ok = true;
				setActivationForStepState();
				m_Level.RenderLevelToTexture();
				break;
			case "Engrenage2" :
				m_engrenage2Ok = true;
				setActivationForStepState();
				m_Level.RenderLevelToTexture();
				break;
			case "Engrenage3" :
				m_engrenage3Ok = true;
				setActivationForStepState();
				m_Level.RenderLevelToTexture();
				break;
			case "Engrenage4" :
				m_engrenage4Ok = true;
				setActivationForStepState();
				m_Level.RenderLevelToTexture();
				break;
			
		}
	}
	
	public override void OnMinigameSucceded(string mgName)
	{
		switch (mgName)
		{
			case "Engrenage1" :
			case "Engrenage2" :
			case "Engrenage3" :
			case "Engrenage4" :
				// All four gear names share one check: only the call that finds all four flags
				// true opens the bird.
				EngrenageOk();
				break;
			case "Bird" :
				// Saves 1 under NAME to mark the clock done before launching the reward toward the
				// Ed stage.
				Singleton<SaveManager>.Instance.SaveData(NAME,1,true);
				LaunchReward(Stage_Ed_P2.NAME);
				break;
		}
		
	}
	
	private void EngrenageOk()
	{
		if (m_engrenage1Ok && m_engrenage2Ok && m_engrenage3Ok && m_engrenage4Ok)
		{
			Singleton<SoundManager>.Instance.PlaySound("Cuckoo");
	  		m_Level.PlayAnimationState("Bird_Open");
		}
		else
			m_Level.Play(false);
	}
	
	protected  override void _OnInteractiveObjectClick(GameObject objClick)
	{
		switch (objClick.name)
		{
			case "UpDoor":
				m_bCancelClickSound = true;
				Singleton<SoundManager>.Instance.PlaySound("Glass_Open");
		  		m_Level.PlayAnimationState("Hublot_Open");
				break;
			case "Hour":
				LaunchDialogInGame("hour");
				// Hour and key can be inspected in either order. Whichever comes second advances
				// to step 2. Example: key first gives keyOk true and hourOk false, so step stays
				// 1. Hour next then sets step 2.
				m_hourOk = true;
				if (m_keyOk)
					m_step = 2;
				break;
			case "Key":
				LaunchDialogInGame("key");
				m_keyOk = true;
				m_bCancelClickSound = true;
				Singleton<SoundManager>.Instance.PlaySound("KeyUnlock");
				// Refreshes right away so the key model and object 2 disappear even when the step
				// does not change.
				setActivationForStepState();
				if (m_hourOk)
					m_step = 2;
				break;
			case "DownDoor":
				m_bCancelClickSound = true;
				Singleton<SoundManager>.Instance.PlaySound("Open");
				m_Level.PlayAnimationState("Porte_Open");
				// Step 3 is set immediately, enabling the gear objects while the door animation
				// plays.
				m_step = 3;
				break;
			case "Engrenage1":
				m_Level.StartMinigame("Engrenage1");
				break;
			case "Engrenage2":
				m_Level.StartMinigame("Engrenage2");
				break;
			case "Engrenage3":
				m_Level.StartMinigame("Engrenage3");
				break;
			case "Engrenage4":
				m_Level.StartMinigame("Engrenage4");
				break;
			case "Bird":
				m_Level.StartMinigame("Bird");
				break;	
		}
	}
}
