/*
 * Handles the second-phase Bridge2 scene, where ringing the bell records that the caretaker is
 * absent. The flag is saved under NAME plus "Caretaker" as 1 or 0. Stage_Bridge_P2 reads the same
 * key to allow the trip to Raoul.
 */
using UnityEngine;

public class Stage_Bridge2_P2 : Stage_Bridge2
{
	public static string PHASE = "P2";
	public static string NAME = PHASE + "_" + Stage_Bridge2.LEVEL_NAME;
		
	public Stage_Bridge2_P2(GameSession game) : base(game)
	{
		m_strName = NAME;
		m_aDialog.Add("ConciergeAbsente");
	}
	
	public override void Play ()
	{
		// Objects 1 to 3 are always disabled in this phase before the base play runs.
		m_Level.SetInteractiveObjectActive(1, false);
		m_Level.SetInteractiveObjectActive(2, false);
		m_Level.SetInteractiveObjectActive(3, false);
		if (m_bCaretaker)
		{
			// Once the caretaker dialog has finished, the bell (object 5) stays hidden on later
			// visits.
			m_Level.SetInteractiveObjectActive(5, false);
		}
		// Jumps the "Echelle_On" animation to its end so the scene opens in that final state.
		m_Level.GoToEndOfAnimation("Echelle_On");
		base.Play ();
	}
	
	protected bool m_bCaretaker
	{
		get
		{
			return Singleton<SaveManager>.Instance.GetSavedData(NAME+"Caretaker") == 1;
		}
		set
		{
			Singleton<SaveManager>.Instance.SaveData(NAME+"Caretaker",value?1:0,true);
		}
	}
	
	protected override void OnDialogInGameEnd(string strDialog)
	{
		base.OnDialogInGameEnd(strDialog);
		switch(strDialog)
		{
			case "ConciergeAbsente":
				// The flag is saved only when the dialog finishes, not on the bell click itself.
				m_bCaretaker = true;
				break;
		}
	}
	
	protected override void _OnInteractiveObjectClick (GameObject objClick)
	{
		base._OnInteractiveObjectClick (objClick);
		switch (objClick.name)
		{
			case "MoveToBridge":
				m_gameSession.GoToStage(Stage_Bridge_P2.NAME);
				break;
			case "Bell":
				// Hides the bell at once so it cannot be clicked again while the dialog runs.
				m_Level.SetInteractiveObjectActive(5, false);
				LaunchDialogInGame("ConciergeAbsente");
				break;
		}
	}
}
