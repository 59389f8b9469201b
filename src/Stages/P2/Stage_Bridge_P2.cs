/*
 * Handles the second-phase bridge scene. It hides objects 3, 4 and 7, and also object 2 once the
 * caretaker flag saved by Stage_Bridge2_P2 is set. Going to Raoul requires that flag, otherwise
 * "migGo2" plays. The first click on Robert plays a dialog, and when it ends a saved flag is set.
 * Later clicks on Robert fall through to the base handler.
 */
using UnityEngine;

public class Stage_Bridge_P2 : Stage_Bridge
{
	public static string PHASE = "P2";
	public static string NAME = PHASE + "_" + Stage_Bridge.LEVEL_NAME;
	
	public Stage_Bridge_P2(GameSession game) : base(game)
	{
		m_strName = NAME;
		m_aDialog.Add("mgdRobertThemeFather");
		m_aDialog.Add("migGo2");
	}
	
	public override void Play ()
	{
		m_Level.SetInteractiveObjectActive(3, false);
		m_Level.SetInteractiveObjectActive(4, false);
		m_Level.SetInteractiveObjectActive(7, false);
		if (m_bCaretaker)
		{
			m_Level.SetInteractiveObjectActive(2, false);
		}
		base.Play ();
	}
	
	protected bool m_bCaretaker
	{
		get
		{
			// Reads the key written by Stage_Bridge2_P2, not this stage's own name.
			return Singleton<SaveManager>.Instance.GetSavedData(Stage_Bridge2_P2.NAME+"Caretaker") == 1;
		}
	}
	
	protected bool m_bRobertFather
	{
		get
		{
			// Saved under NAME plus "RobertFather"; 1 means the father dialog has been completed.
			return Singleton<SaveManager>.Instance.GetSavedData(NAME+"RobertFather") == 1;
		}
		set
		{
			Singleton<SaveManager>.Instance.SaveData(NAME+"RobertFather",value?1:0,true);
		}
	}
	
	/// <summary>
	/// Uses `OnDialogEnd` because the Robert dialog is started with `LaunchDialog`, not the in-game
	/// variant.
	/// </summary>
	protected override void OnDialogEnd(string strDialog)
	{
		base.OnDialogEnd(strDialog);
		switch(strDialog)
		{
			case "mgdRobertThemeFather":
				m_bRobertFather = true;
				break;
		}
	}
	
	protected override void _OnInteractiveObjectClick (GameObject objClick)
	{
		// The base handler is called only for "Robert" after its dialog and for unmatched names.
		// The two move cases skip it.
		switch (objClick.name)
		{
			case "MoveToRaoul":
				if (m_bCaretaker)
					m_gameSession.GoToStage(Stage_Raoul_P2.NAME);
				else
					LaunchDialogInGame("migGo2");
				break;
			case "MoveToBridge2":
				m_gameSession.GoToStage(Stage_Bridge2_P2.NAME);
				break;
			case "Robert":
				if (!m_bRobertFather)
				{
					LaunchDialog("mgdRobertThemeFather");
				}
				else 
					base._OnInteractiveObjectClick (objClick);
				break;
			default:
				base._OnInteractiveObjectClick (objClick);
				break;
		}
	}
}
