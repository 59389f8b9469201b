/*
 * Runs the first-phase Red scene. A cutscene unlocks suspect clues, and analysing all four clues
 * leads to the next phase. The step is saved under NAME. It is 0 before the intro, 1 after it, 2
 * once the computer video has played and 10 after the exit dialog. "Computer" plays the video,
 * sets step 2 and shortly afterwards opens the suspects dialog. When that dialog ends, it unlocks
 * the four clues that `NotepadLeft` checks.
 */
using UnityEngine;

public class Stage_Red_P1 : Stage_Red
{
	public static string PHASE = "P1";
	public static string NAME = PHASE + "_" + Stage_Red.LEVEL_NAME;
	
	public Stage_Red_P1(GameSession game):base(game)
	{
		// Builds the same string as NAME.
		m_strName = PHASE + "_" + Stage_Red.LEVEL_NAME;
		m_aDialog.Add("red_intro");
		m_aDialog.Add("sceNoExitVideoTape");
		m_aDialog.Add("sceSuspectsIdentities");
		m_aDialog.Add("sce_NotExit");
		m_aDialog.Add("sce_exitOk");
	}
	
	public override void Play()
	{
		base.Play();
		if (m_step == 0)
		{
			LaunchDialogInGame("red_intro");
			m_step = 1;
		}
	}
	
	protected int m_step
	{
		get
		{
			return Singleton<SaveManager>.Instance.GetSavedData(NAME);
		}
		set
		{
			Singleton<SaveManager>.Instance.SaveData(NAME,value,true);
		}
	}
	
	private void LaunchDialogPostVideo()
	{
		LaunchDialogInGame("sceSuspectsIdentities");
	}
	
	public override void NotepadLeft ()
	{
		// Checked whenever the notepad is left. The exit dialog plays only before step 10 and only
		// when all four unlocked photo clues have been analysed.
		if ((m_step < 10) && 
		Notepad.IsClueAnalysed("NPC_CARLOSPHOTO") &&
		Notepad.IsClueAnalysed("NPC_EDBRIDGEPHOTO") && 
		Notepad.IsClueAnalysed("NPC_BLACKSTRANGER") && 
		Notepad.IsClueAnalysed("NPC_MURDERERPHOTO"))
		{
			LaunchDialogInGame("sce_exitOk");
		}
	}
	
	protected override void OnDialogInGameEnd(string strDialog)
	{
		base.OnDialogInGameEnd(strDialog);
		switch (strDialog)
		{
			case "sceSuspectsIdentities":
				Notepad.UnlockNote("NPN_BLACKSTRANGER");
				Notepad.UnlockClue("NPC_CARLOSPHOTO");
				Notepad.UnlockClue("NPC_EDBRIDGEPHOTO");
				Notepad.UnlockClue("NPC_BLACKSTRANGER");
				Notepad.UnlockClue("NPC_MURDERERPHOTO");
				break;
			case "sce_exitOk":
				Notepad.UnlockNote("NPN_MURDERPICTURE");
				Notepad.UnlockNote("NPN_CARLOS");
				Notepad.UnlockNote("NPN_PASSERBYESCAPE");
				// Plays the Sonia cutscene and moves to the second-phase Ed stage. The step is
				// then saved as 10, so `NotepadLeft` no longer offers the exit.
				ExitLevel();
				m_step = 10;
				break;
		}
	}
	
	protected override void _OnInteractiveObjectClick(GameObject objClick)
	{
		base._OnInteractiveObjectClick(objClick);
		switch (objClick.name)
		{
			case "Computer":
				if (m_step < 2)
				{
					m_bCancelClickSound = true;
					Singleton<SoundManager>.Instance.PlaySound("Analyzer");
					Handheld.PlayFullScreenMovie("CUT_Camera.mp4",Color.black,FullScreenMovieControlMode.Hidden);
					m_step = 2;
					// The suspects dialog is queued 0.2 seconds later rather than called directly,
					// after the full-screen movie call.
					WaitAndDo(0.2f,new ActionMethod(LaunchDialogPostVideo));
				}
				break;
			case "Exit":
				// Before the video, the tape line plays. At step 2 the not-ready line plays. Any
				// higher step leaves the level directly.
				if (m_step < 2)
					LaunchDialogInGame("sceNoExitVideoTape");
				else if (m_step < 3)
					LaunchDialogInGame("sce_NotExit");
				else
				{
					ExitLevel();
				}
				break;
		}
	}
	
	protected void ExitLevel()
	{
		Handheld.PlayFullScreenMovie("CUT_Sonia.mp4",Color.black,FullScreenMovieControlMode.Hidden);
		m_gameSession.GoToStage(Stage_Ed_P2.NAME);
		
	}
}
