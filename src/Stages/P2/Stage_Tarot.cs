/*
 * Wraps the Tarot minigame level as a stage whose clicks do nothing; its only outcome is on
 * minigame success, when it saves progress and moves to the Carlos P4 stage.
 */
using UnityEngine;

public class Stage_Tarot : Stage
{
	public static string	LEVEL_NAME		= "Tarot";
	public static string	PHASE			= "P2";
	public static string	NAME			= PHASE + "_" + LEVEL_NAME;

	public Stage_Tarot( GameSession game )
		: base( game )
	{
		m_strLevel				= "MG" + LEVEL_NAME;
		m_strName				= NAME;
		m_strAmbienceMusic		= "Carlos_Ambience";
	}
	
	protected override void	_OnInteractiveObjectClick( GameObject objClick )
	{
	}

	public override void	OnMinigameSucceded( string mgName )
	{
        Singleton<SaveManager>.Instance.SaveData(NAME, 1, true);
        m_gameSession.GoToStage(Stage_Carlos_P4.NAME);
    }
}
