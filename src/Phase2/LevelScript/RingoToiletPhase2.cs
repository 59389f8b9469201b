/*
 * Toilet puzzle stage. A first click on the machine opens its door, and later clicks start
 * "MGBoitier". The valve starts "MGValve", and the lid starts "MGToilet". Pulling the flush
 * changes the scene only after both the valve and machine minigames have succeeded. Progress lives
 * in instance fields except for one value: success in "MGToilet" saves 1 under NAME, which
 * Stage_Raoul2_P2 reads as m_bWCOk. The end of "migExtro" then returns there through LaunchReward.
 */
using System;
using UnityEngine;

/// <summary>
/// Summary description for RingoToiletPhase2
/// </summary>
public class Stage_RingoToilet : Stage
{

    public Stage_RingoToilet(GameSession game)
        : base(game)
    {
        m_strLevel = "MG" + LEVEL_NAME;
        m_strName = NAME;
		
		m_strAmbienceMusic = "ToiletAmbient";


        m_aDialog.Add("migIntro");
        m_aDialog.Add("migTopFirst");
        m_aDialog.Add("migFlushOff");
        m_aDialog.Add("migFlushOn");
        m_aDialog.Add("migValveOff");
        m_aDialog.Add("migMachineOn");
        m_aDialog.Add("migMachineIntro");
        m_aDialog.Add("migExtro");

    }

    public new static string LEVEL_NAME = "RingoToilet";
    public new static string PHASE = "P2";
    public new static string NAME = PHASE + "_" + LEVEL_NAME;

    public override void Play()
    {
        LaunchDialogInGame("migIntro");

        base.Play();
		

    }
    

    bool m_bDoorOpen=false;

    bool m_bMGValveOk=false;
    bool m_bMGMachineOk=false;
    bool m_bTopFirst=false;
    bool m_bMachineFirst=false;
    bool m_bFlushOk=false;

    #region callback

    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {

        switch(objClick.name)
        {
            case "Valve":
                m_Level.StartMinigame("MGValve");
                break;
            case "Machine":
                // The first click only opens the door by swapping editable objects 0 and 1. Later
                // clicks start the machine minigame, with its intro dialog shown once.
                if(!m_bDoorOpen)
                {
    				Singleton<SoundManager>.Instance.PlaySound("Door_CloseToOpen", false);
                    m_Level.SetEditableObjectVisible(0, false);
                    m_Level.SetEditableObjectVisible(1, true);
                    m_bDoorOpen = true;
                }
                else
                {
                    m_Level.StartMinigame("MGBoitier");
                    if(!m_bMachineFirst)
                    {
                        LaunchDialogInGame("migMachineIntro");
                        m_bMachineFirst = true;
                    }
                }
                break;
            case "Top":
                m_Level.StartMinigame("MGToilet");
                // "Top" starts the toilet minigame at any time. The hint dialog is skipped once it
                // has been shown or once the flush has succeeded.
                if(!m_bTopFirst && !m_bFlushOk)
                {
                    LaunchDialogInGame("migTopFirst");
                    m_bTopFirst = true;
                }
               
                break;
            case "Flush":
				Singleton<SoundManager>.Instance.PlaySound("Flush_Flush", false);
                m_Level.PlayAnimationWorld("Chain_On");
                // If the machine minigame is not done, "migFlushOff" is shown. If the machine is
                // done but the valve is not, the tank empties, refills after 1.5 seconds and
                // "migFlushOn" is shown. If both are done, editable object 2 is swapped for 3 and
                // the flush is marked done. After that, a flush click only plays the chain
                // animation and sound.
                if(!m_bFlushOk)
                {
                    if(m_bMGMachineOk)
                    {

						Singleton<SoundManager>.Instance.PlaySound("ToiletReservoir_FullToEmpty", false);
                        if(m_bMGValveOk)
                        {
                            m_Level.SetEditableObjectVisible(2, false);
                            m_Level.SetEditableObjectVisible(3, true);
                            m_bFlushOk = true;
                        }
                        else
                        {
							Singleton<SoundManager>.Instance.PlaySoundDelayed("ToiletReservoir_EmptyToFull", false, 1.50f);
                            LaunchDialogInGame("migFlushOn");
                        }
                    }
                    else
                    {
                        LaunchDialogInGame("migFlushOff");
                    }
                }
                break;
        }
    }
    public override void onAnimationStateEnd( String animName )
    {

    }
    public override void OnMinigamePreSucceded( string mgName )
    {
        
    }
    protected override void OnDialogInGameEnd(string strDialog)
    {
        base.OnDialogInGameEnd(strDialog);
        // The reward waits for the end of the outro dialog, so the player sees it before leaving.
        if(strDialog == "migExtro")
            LaunchReward(Stage_Raoul2_P2.NAME);
    }
    public override void OnMinigameSucceded( string mgName )
    {
        switch(mgName)
        {
            case "MGValve":

                // Each successful minigame disables its own interactive object, so it cannot be
                // started again.
                m_Level.SetInteractiveObjectActive( 0, false );
                m_bMGValveOk = true;
                LaunchDialogInGame("migValveOff");
                break;
            case "MGBoitier":

                m_Level.SetInteractiveObjectActive( 1, false );
                m_bMGMachineOk = true;
                LaunchDialogInGame("migMachineOn");
                break;
            case "MGToilet":
                Singleton<SaveManager>.Instance.SaveData(NAME,1);
                LaunchDialogInGame("migExtro");
                break;
        }
        // This runs after every minigame success, including names not listed in the switch.
        m_Level.Play( false );
    }
    #endregion

}
