/*
 * Minigame stage in Sonia's cell. A click starts the minigame named "MGSonia" plus the clicked
 * object's name; an object named "Phone", for example, starts "MGSoniaPhone". The value saved
 * under NAME is 0 when nothing is solved, at least 1 once the picross is solved, and 2 once the
 * phone is solved. Stage_Sonia_P2 treats 2 as m_bSoniaCell. The phone's "CallReceived" signal
 * starts a chain of four dialogs, each paired with a voice sound.
 */
using UnityEngine;

/// <summary>
/// Summary description for SoniaCellPhase2
/// </summary>
public class Stage_SoniaCell : Stage
{
    public Stage_SoniaCell(GameSession game)
        : base(game)
    {
        
        m_strLevel = "MG" + LEVEL_NAME;
        m_strName = NAME;


        m_aDialog.Add("intro");
        m_aDialog.Add("phone");
        m_aDialog.Add("picross");
        m_aDialog.Add("EdMessageIntro");
        m_aDialog.Add("EdMessage01_0");
        m_aDialog.Add("EdMessage02_0");
        m_aDialog.Add("EdMessage03_0");
        m_strAmbienceMusic = "Sonia_Ambience";

    }

    public new static string LEVEL_NAME = "SoniaCell";
    public new static string PHASE = "P2";
    public new static string NAME = PHASE + "_" + LEVEL_NAME;

    public override void Play()
    {
        base.Play();
        // If the picross was solved on an earlier visit, its result object is shown and object 1
        // is disabled, so it cannot be replayed.
        bool completed = Singleton<SaveManager>.Instance.GetSavedData(NAME)>=1;
        m_picrossResult = GameObject.Find("PicrossResult");
        m_picrossResult.SetActive(completed);
        m_Level.SetInteractiveObjectActive(1, !completed);

    }
    GameObject m_picrossResult;
    bool m_bIntroPlayed = false;
    #region callback
    
    protected override void OnLevelBegin()
    {
        // The intro plays only once per stage instance, even if the level begins again.
        if( !m_bIntroPlayed )
        {
            m_bIntroPlayed = true;
            LaunchDialogInGame("intro");
        }
    }
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        m_Level.StartMinigame("MGSonia"+objClick.name);
    }
    
    protected override void OnDialogInGameEnd(string strDialog)
    {
        base.OnDialogInGameEnd(strDialog);
        // Each dialog end launches the next message and swaps the voice sound, stopping the old
        // one and starting the new one. The last message only stops its sound.
        switch( strDialog )
        {
            case("EdMessageIntro"):
                LaunchDialogInGame("EdMessage01_0");
				Singleton<SoundManager>.Instance.PlaySound("EdMessage01_0", false);
                break;
            case("EdMessage01_0"):
                LaunchDialogInGame("EdMessage02_0");
				Singleton<SoundManager>.Instance.StopSound("EdMessage01_0");
				Singleton<SoundManager>.Instance.PlaySound("EdMessage02_0", false);
                break;
            case("EdMessage02_0"):
                LaunchDialogInGame("EdMessage03_0");
				Singleton<SoundManager>.Instance.StopSound("EdMessage02_0");
				Singleton<SoundManager>.Instance.PlaySound("EdMessage03_0", false);
                break;
            case("EdMessage03_0"):
				Singleton<SoundManager>.Instance.StopSound("EdMessage03_0");
                break;
        }
        
    }
    bool m_bIntroPicrossPlayed = false;
    bool m_bIntroPhonePlayed = false;
    public override void OnMinigameSignal( string mgName, string signal )
    {
        if(mgName == "MGSoniaPhone" && signal == "CallReceived")
        {
            LaunchDialogInGame("EdMessageIntro");
        }
    }
    public override void OnMinigamePlay( string mgName )
    {
        // Each intro dialog is shown only on the first start of its minigame in this stage
        // instance.
        if(mgName == "MGSoniaPicross" && ! m_bIntroPicrossPlayed)
        {
            m_bIntroPicrossPlayed = true;
            LaunchDialogInGame("picross");
        }
        if(mgName == "MGSoniaPhone" && ! m_bIntroPhonePlayed)
        {
            m_bIntroPhonePlayed = true;
            LaunchDialogInGame("phone");
        }
    }
    
    public override void OnMinigameSucceded( string mgName )
    {
        switch (mgName)
        {
            case "MGSoniaPicross":
                m_picrossResult.SetActive(true);
                m_Level.SetInteractiveObjectActive(1, false);
                // Max keeps a saved 2, so solving the picross after the phone does not lower the
                // progress to 1.
                Singleton<SaveManager>.Instance.SaveData(NAME,Mathf.Max(1,Singleton<SaveManager>.Instance.GetSavedData(NAME)));
                m_Level.Play( false );
                break;
            case "MGSoniaPhone":
                // Solving the phone writes 2 whether or not the picross is done, and goes straight
                // back to Sonia's room.
                Singleton<SaveManager>.Instance.SaveData(NAME,2);
                LaunchReward(Stage_Sonia_P2.NAME);
                break;
        }
    }
    #endregion
}
