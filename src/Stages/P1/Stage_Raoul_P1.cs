/*
 * Runs the first-phase visit to the Raoul scene. Its progress step lives in SaveManager under
 * NAME, so it survives leaving the scene. Reading `m_step` returns the saved value, and writing it
 * saves the value and refreshes which objects are clickable. Step 0 means never visited, 1 means
 * the intro was seen and 2 means the cartridge was found. Leaving for the bridge needs step 2 and
 * a saved completion of the electric-box stage.
 */
using UnityEngine;

public class Stage_Raoul_P1 : Stage_Raoul
{
	public static string PHASE = "P1";
	public static string NAME = PHASE + "_" + Stage_Raoul.LEVEL_NAME;
	
	public Stage_Raoul_P1(GameSession game):base(game)
	{
		m_strName = NAME;
		m_aDialog.Add("migWRaoulFirstVisit");
		m_aDialog.Add("sceRaoulNoToursim");
		m_aDialog.Add("sceRaoulNoReturn");
		m_aDialog.Add("sceRaoulDouille");
		m_aDialog.Add("sceRaoulBackFromElecticBox");
	}
	
	public override void Play()
	{
		base.Play();
		// On the first visit, step 0 becomes 1, and the setter saves it so the intro plays only
		// once. Later visits after the box is fixed get the return line instead.
		if (m_step == 0)
		{
			LaunchDialogInGame("migWRaoulFirstVisit");
			m_step = 1;
		}
		else if (m_bIsElectricBoxOk)
			LaunchDialogInGame("sceRaoulBackFromElecticBox");
		
		setActivationForStepState();
	}
	
	private bool m_bIsElectricBoxOk
	{
		get
		{
			// True only when the electric-box stage has saved the value 1 for its own name.
			return Singleton<SaveManager>.Instance.GetSavedData(Stage_ElectricBox.NAME) == 1;
		}
	}
	
	private int m_step
	{
		get
		{
			return Singleton<SaveManager>.Instance.GetSavedData(NAME);
		}
		set
		{
			Singleton<SaveManager>.Instance.SaveData(NAME,value,true);
			setActivationForStepState();
		}
	}
	
	private void setActivationForStepState()
	{
		// Object 0 is hidden once the box is done, and object 3 once step reaches 2.
		m_Level.SetInteractiveObjectActive(0,!m_bIsElectricBoxOk);
		m_Level.SetInteractiveObjectActive(3,m_step < 2);
	
	}
	
	protected override void _OnInteractiveObjectClick(GameObject objClick)
	{
		// The base handler runs first for every click, then the scene-specific cases below.
		base._OnInteractiveObjectClick(objClick);
		switch (objClick.name)
		{
			case "LaunchElectricBox":
				m_gameSession.GoToStage(Stage_ElectricBox.NAME);
				break;
			case "MoveToBridge":
				if (m_bIsElectricBoxOk && m_step >= 2)
					m_gameSession.GoToStage(Stage_Bridge_P1.NAME);
				else
					LaunchDialogInGame("sceRaoulNoReturn");
				break;
			case "MoveToRaoul2":
				LaunchDialogInGame("sceRaoulNoToursim");
				break;
			case "Douille":
				LaunchDialogInGame("sceRaoulDouille");
				Notepad.UnlockCharacter("NPA_RED");
				Notepad.UnlockCharacter("NPA_ROBERT");
				Notepad.UnlockNote("NPN_NEWCASE");
				Notepad.UnlockClue("NPC_CARTRIDGE");
				m_Level.gameObject.GetComponent<Notepad>().ActivateNotepad();
				// Setting step 2 unlocks "MoveToBridge" once the electric box is also done.
				m_step = 2;
				break;
		}
		
	}

}
