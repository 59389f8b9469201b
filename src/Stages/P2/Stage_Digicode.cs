/*
 * Runs the door keypad scene. Any click starts the "MGCodeGame" minigame, and a "fail" signal from
 * it plays "wrong_code". On success, completion is saved under NAME and "win" plays. When that
 * dialog ends, a reward is launched toward the second-phase Sonia stage.
 */
using UnityEngine;

public class Stage_Digicode : Stage
{
	public static string LEVEL_NAME = "DigiCode";
	public static string PHASE = "P2";
	/// <summary>
	/// The save key is "P2_Digicode", while the level name uses "DigiCode".
	/// </summary>
	public static string NAME = PHASE + "_Digicode";
		
	private bool m_bIntroPlayed = false;
	
	
	public Stage_Digicode(GameSession game):base(game)
	{
		m_strLevel = "MG" + LEVEL_NAME;
		m_strName = NAME;
		m_strAmbienceMusic = "Sonia_Ambience";
		m_aDialog.Add("intro");
		m_aDialog.Add("wrong_code");
		m_aDialog.Add("win");
		
	}
	protected override void OnLevelBegin()
	{
		if (!m_bIntroPlayed)
		{
			m_bIntroPlayed = true;
			LaunchDialogInGame("intro");
		}
	}
	public override void OnMinigameSignal (string mgName, string signal)
	{
		if (mgName == "MGCodeGame" && signal == "fail")
		{
			LaunchDialogInGame("wrong_code");
		}
	}
	
	protected override void OnDialogInGameEnd(string strDialog)
	{
		base.OnDialogInGameEnd (strDialog);
		if (strDialog == "win")
			LaunchReward(Stage_Sonia_P2.NAME);
	}
	
	protected  override void _OnInteractiveObjectClick(GameObject objClick)
	{
		// The object name is ignored, so every interactive object starts the same minigame.
		m_Level.StartMinigame("MGCodeGame");
	}
	
	public override void OnMinigameSucceded(string mgName)
	{
		// `m_Level.Play(false)` is called for every succeeded minigame, before the name is
		// checked.
		m_Level.Play(false);
		if (mgName == "MGCodeGame")
		{
			Singleton<SaveManager>.Instance.SaveData(NAME,1,true);
			LaunchDialogInGame("win");
		}
	}
}
