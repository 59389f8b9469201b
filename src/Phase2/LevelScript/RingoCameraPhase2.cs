/*
 * Camera minigame stage. The player first solves "MGCircuit", which switches the light from red to
 * green. After that, clicks alternate between showing a photo (an "_Out" animation followed by its
 * "migPhotoN" dialog) and skipping it. m_step holds the current photo number. When it reaches 5,
 * the stage saves 1 under NAME, which Stage_Raoul2_P2 reads as m_bCameraOk, and returns there
 * through LaunchReward. The step, photo and tutorial fields are plain instance fields, not saved
 * values.
 */
using System;
using UnityEngine;

/// <summary>
/// Summary description for RingoCameraPhase2
/// </summary>
public class Stage_RingoCamera : Stage
{

    public Stage_RingoCamera(GameSession game)
        : base(game)
    {
        
        m_strLevel = "MG" + LEVEL_NAME;
        m_strName = NAME;

        
	    m_strAmbienceMusic = "Raoul_Ambience";

        m_aDialog.Add("migIntro");
        m_aDialog.Add("migReflex");
        m_aDialog.Add("migTuto");
        m_aDialog.Add("migWin");
        m_aDialog.Add("migPhoto1");
        m_aDialog.Add("migPhoto2");
        m_aDialog.Add("migPhoto3");
        m_aDialog.Add("migPhoto4");
        m_aDialog.Add("migPhotoNone");
        

    }

    public new static string LEVEL_NAME = "RingoCamera";
    public new static string PHASE = "P2";
    public new static string NAME = PHASE + "_" + LEVEL_NAME;

    public override void Play()
    {
        

        
        base.Play();
        
        buttonGreenGO = GameObject.Find("LightGreen");
        buttonRedGO = GameObject.Find("LightRed");
        
        // The green light stays hidden until the circuit minigame succeeds.
        buttonGreenGO.renderer.enabled=false;
        m_Level.SetInteractiveObjectActive(0, false);
        m_Level.SetInteractiveObjectActive(2, false);
        LaunchDialogInGame("migIntro");

    }
    
    GameObject buttonRedGO;
    GameObject buttonGreenGO;
    #region data
    
    int m_step=0;
    bool mb_photo = false;
    #endregion
    
    #region callback
    
    /// <summary>
    /// For example, at step 1 with mb_photo false, a click plays "Photo1_Out" and turns off gyro
    /// look. It also sets mb_photo true, disables object 0 and enables object 2. The next click
    /// plays "Photo1_Skip" and moves to step 2. Four photos therefore take eight clicks.
    /// </summary>
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        if(m_step == 0)
        {
            // At step 0, any click restarts the circuit minigame.
            m_Level.StartMinigame("MGCircuit");
        }
        else
        {
            if(mb_photo)
            {
                m_Level.PlayAnimationState("Photo"+m_step+"_Skip");
                m_step++;
            }
            else
            {
            Singleton<SoundManager>.Instance.PlaySound("PhotoOut", false);
            m_Level.PlayAnimationState("Photo"+m_step+"_Out");
            m_Level.usrCamera.GetComponent<LookAtGyro>().enabled = false;
            }
            mb_photo = !mb_photo;
            
            m_Level.SetInteractiveObjectActive(0, !mb_photo);
            m_Level.SetInteractiveObjectActive(2, mb_photo);
            
        }
        // This check runs after every click. The click that skips photo 4 raises the step to 5 and
        // ends the stage.
        if(m_step == 5)
        {
            Singleton<SaveManager>.Instance.SaveData(NAME,1);
            LaunchReward(Stage_Raoul2_P2.NAME);
        }
    }
    public override void onAnimationStateEnd( String animName )
    {
       // The end of a skip restores gyro look. The end of an "_Out" animation launches the dialog
       // for the current step; step 3, for instance, launches "migPhoto3".
       if(animName.EndsWith("_Skip"))
           m_Level.usrCamera.GetComponent<LookAtGyro>().enabled = true;
       else if(animName.EndsWith("_Out"))
           LaunchDialogInGame("migPhoto"+ m_step);
    }
    
    public override void OnMinigamePreSucceded( string mgName )
    {
        
        // The guard makes the switch to photo mode happen only once, even if this callback fires
        // again.
        if(m_step == 0)
        {
            m_Level.SetInteractiveObjectActive(1, false);
            m_Level.SetInteractiveObjectActive(0, true);
            buttonGreenGO.renderer.enabled=true;
            buttonRedGO.renderer.enabled=false;
            m_Level.RenderLevelToTexture();
            m_step =1;
            mb_photo = false;
        }
    }
    public override void OnMinigameSucceded( string mgName )
    {
        m_Level.Play( false );
        
        
        LaunchDialogInGame("migWin");
    }
    
    /// <summary>
    /// The tutorial dialog is shown only on the first minigame start of this stage instance.
    /// </summary>
    bool bTuto=false;
    public override void OnMinigamePlay( string mgName )
    {
        if(!bTuto)
        {
            LaunchDialogInGame("migTuto");
            bTuto=true;
        }
    }
    #endregion

}
