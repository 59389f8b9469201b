/*
 * Drives the tape-recorder puzzle scene. The player opens the camera, solves minigame "MG2", then
 * ejects the cassette. Interactive-object indices 0 to 2 are switched on and off at each stage so
 * only the next action is clickable. Ejecting after the minigame saves completion under NAME and
 * unlocks a clue. It then chains animation end, "win" dialog end and reward launch. The intro and
 * tutorial flags are plain fields, so they only hold for the life of this instance.
 */
using UnityEngine;

public class Stage_Vigirama : Stage
{
	public static string LEVEL_NAME = "Vigirama";
	public static string PHASE = "P1";
	/// <summary>
	/// Gives "P1_Vigirama", which is also the save key written when the cassette is ejected.
	/// </summary>
	public static string NAME = PHASE + "_" + LEVEL_NAME;
		
	private bool m_bIntroPlayed = false;
	/// <summary>
	/// Set only by a successful "MG2"; it decides whether "Eject" releases the tape or plays
	/// "camOff".
	/// </summary>
	private bool m_bMgOk = false;
	private bool m_bIntroMgPlayed = false;

	public Stage_Vigirama(GameSession game):base(game)
	{
		m_strLevel = "MG" + LEVEL_NAME;
		m_strName = NAME;
		m_strAmbienceMusic = "Bridge_Ambience";
		m_aDialog.Add("intro");
		m_aDialog.Add("camOff");
		m_aDialog.Add("win");
		m_aDialog.Add("tuto_points_0");
		m_aDialog.Add("tuto_points_1");
	}
	
	protected override void OnLevelBegin()
	{
		if (!m_bIntroPlayed)
		{
			m_bIntroPlayed = true;
			LaunchDialogInGame("intro");
		}
	}
	public override void Play()
	{
		base.Play();
		// Index 2 starts hidden and is only enabled by "OpenCamera", so the minigame cannot be
		// reached before the camera is opened.
		m_Level.SetInteractiveObjectActive(2, false);
	}
	
	protected override void _OnInteractiveObjectClick(GameObject objClick)
	{
		switch (objClick.name)
		{
			case "Eject":
				if (m_bMgOk)
				{
					// The stage plays its own sound here, so the default click sound is
					// suppressed.
					m_bCancelClickSound = true;
					Singleton<SoundManager>.Instance.PlaySound("TapeBox_Tape_InToOut");
					m_Level.PlayAnimationState("Cassette_Out");
					// The third argument matches the other saves in these stages; the value 1
					// marks this stage as done.
					Singleton<SaveManager>.Instance.SaveData(NAME,1,true);
					Notepad.UnlockClue("NPC_MURDERTAPE");
				}
				else
					LaunchDialogInGame("camOff");
				break;
			case "OpenCamera":
				m_bCancelClickSound = true;
				Singleton<SoundManager>.Instance.PlaySound("Latch_ClosedToOpened");
				m_Level.PlayAnimationState("Camera_Open");
				m_Level.SetInteractiveObjectActive(0, false);
				m_Level.SetInteractiveObjectActive(1, false);
				// Swaps objects 0 and 1 off and object 2 on; after "MG2" succeeds, object 0 comes
				// back and object 2 goes away again.
				m_Level.SetInteractiveObjectActive(2, true);
				break;
			case "Minigame":
				m_Level.StartMinigame("MG2");
				break;
		}
	}
	
	public override void OnMinigameSignal(string mgName, string signal)
	{
		// A second tutorial line is shown when the minigame reports the "level3" signal.
		if (mgName == "MG2" && signal == "level3")
			LaunchDialogInGame("tuto_points_1");
	}
	
	public override void OnMinigamePlay(string mgName)
	{
		if (mgName == "MG2" && !m_bIntroMgPlayed)
		{
			m_bIntroMgPlayed = true;
			LaunchDialogInGame("tuto_points_0");
		}
	}
	
	public override void OnMinigameSucceded(string mgName)
	{
		switch (mgName)
		{
			case "MG2" :
				m_bMgOk = true;
				Singleton<SoundManager>.Instance.PlaySound("RemiseCourant_InToOut");
				m_Level.PlayAnimationState("Reward");
				m_Level.SetInteractiveObjectActive(0, true);
				m_Level.SetInteractiveObjectActive(2, false);
				break;
		}
	}
	
	protected override void OnDialogInGameEnd(string strDialog)
	{
		base.OnDialogInGameEnd(strDialog);
		if (strDialog == "win")
			LaunchReward(Stage_Bridge2_P1.NAME);
	}
	
	public override void onAnimationStateEnd(string animName)
	{
		switch (animName)
		{
			case "Cassette_Out":
				LaunchDialogInGame("win");
				break;
		}
	}
}
