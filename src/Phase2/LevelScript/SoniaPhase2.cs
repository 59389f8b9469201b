/*
 * Runs Sonia's phase-two room as a step machine saved under NAME. Step 0 holds before the first
 * visit. Step 1 follows the end of the first-visit dialog. Step 2 follows a flawless
 * "dedSoniaCell", step 3 a flawless mission dialog, and step 4 the launch of the end dialog. Other
 * progress is read from notepad unlocks and from the cell and digicode stages' saved values. Play,
 * the step setter and most flag setters call setActivationForStepState. Each of the three
 * collectibles (dye, magic ball, hidden-exit map) calls launchEndDialogIfNeeded, which moves to
 * step 4 and enables the exit.
 */
using UnityEngine;

/// <summary>
/// Summary description for SoniaPhase2
/// </summary>
public class Stage_Sonia_P2 : Stage_Sonia
{

    public Stage_Sonia_P2(GameSession game)
        : base(game)
    {
        m_strName = NAME;
        
        m_aDialog.Add("DigSoniaEnd");
        m_aDialog.Add("digSoniaNothingToSay");
        m_aDialog.Add("migTeinture");
        m_aDialog.Add("migMotEtPognon");
        m_aDialog.Add("mgdSoniaFirstVisit");
        m_aDialog.Add("dedSoniaCell");
        m_aDialog.Add("IntSoniThemeMission");
        m_aDialog.Add("migHiddenExit");


    }

    new public static string PHASE = "P2";
    public new static string NAME = PHASE + "_" + Stage_Sonia.LEVEL_NAME;

    public override void Play()
    {

        base.Play();
        
        setActivationForStepState();
        
        // While step is 0, the first-visit dialog is launched on every Play. Its end sets step 1.
        if(m_step == 0)
        {
            LaunchDialog("mgdSoniaFirstVisit");
        }
        // The trapdoor animation plays only on the first Play after the digicode is solved. Later
        // visits jump to its end frame, using the saved "Trappe" value.
        if(m_bDigicode)
        {
            if(! m_bTrappeOpenned )
            {
                m_Level.PlayAnimationWorld("Trappe_Open");
                m_bTrappeOpenned = true;
            }
            else
                m_Level.GoToEndOfAnimation("Trappe_Open");
        }
        // Once the dye is taken, the bottle stays hidden on every later visit.
        if(m_bBlackDye)
        {
            GameObject.Find("WSonia_Bouteille").SetActive(false);
        }
        // Once the cell stage has saved 2, step 1 leads to the cell interrogation and step 2 leads
        // to the mission dialog.
        if(m_bSoniaCell && m_step==1)
        {
            LaunchDialog("dedSoniaCell");
        }
        else if(m_bSoniaCell && m_step==2)
        {
            LaunchDialog("IntSoniThemeMission");
        }
        
    }
    

    #region save datas
    protected int m_step
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME); }
        // Unlike the step in Stage_Raoul2_P2, this setter refreshes object activation.
        set { Singleton<SaveManager>.Instance.SaveData(NAME, value); setActivationForStepState(); }
    }
    protected bool m_bSoniaCell
    {
        // Only the value 2, written when the phone minigame succeeds, counts; a picross-only
        // result of 1 does not.
        get { return Singleton<SaveManager>.Instance.GetSavedData(Stage_SoniaCell.NAME)== 2; }
    }
    protected bool m_bSecretMap
    {
        get { return Notepad.IsUnlockedObject("NPN_HIDDENEXIT");}
        // Only true has an effect; assigning false neither locks the note nor refreshes
        // activation.
        set { if(value){Notepad.UnlockNote("NPN_HIDDENEXIT"); setActivationForStepState();}  }
    }
    protected bool m_bDigicode
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(Stage_Digicode.NAME) == 1;  }
    }
    protected bool m_bTrappeOpenned
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME+"Trappe")==1;  }
        set { Singleton<SaveManager>.Instance.SaveData(NAME+"Trappe", (value?1:0));  }
    }
    protected bool m_bMagicBall
    {
        get { return Notepad.IsUnlockedObject("NPN_MAGICBALL");}
        set { if(value){ Notepad.UnlockNote("NPN_MAGICBALL"); Notepad.UnlockClue("NPC_MAGICBALL"); setActivationForStepState();} }
    }
    protected bool m_bBlackDye
    {
        get { return Notepad.IsUnlockedObject("NPC_SONIABLACKDYE");}
        set { if(value){ Notepad.UnlockClue("NPC_SONIABLACKDYE"); setActivationForStepState();}}
    }
    #endregion

    #region callback

    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail)
    {
        switch(strDialog)
        {
            case "dedSoniaCell":
                // The step advances only on zero mistakes. Otherwise it stays put and OnDialogEnd
                // relaunches the same dialog.
                if(nbFail==0)
                {
                    m_step=2;
                }
            break;
            case "IntSoniThemeMission":
                if(nbFail==0)
                {
                    m_step=3;
                    Notepad.UnlockNote("NPN_SONIAPHONE");
                    Notepad.UnlockNote("NPN_SONIAMISSION");
                }
            break;
        }
    }
    protected override void OnDialogEnd(string strDialog)
    {
        base.OnDialogEnd(strDialog);
        
        switch(strDialog)
        {
            case "mgdSoniaFirstVisit":
                m_step = 1;
                Notepad.UnlockNote("NPN_SONIA");
                Notepad.UnlockCharacter("NPA_SONIA");
            break;
            // Step 2 means the interrogation succeeded. Any other step replays it until it
            // succeeds without mistakes.
            case "dedSoniaCell":
                if(m_step==2)
                    LaunchDialog("IntSoniThemeMission");
                else
                    LaunchDialog("dedSoniaCell");
            break;
            case "IntSoniThemeMission":
                if(m_step!=3)
                    LaunchDialog("IntSoniThemeMission");
                else
                    launchEndDialogIfNeeded();
            break;
        }
    }
    
    
    void launchEndDialogIfNeeded()
    {
        // For example, with the dye and magic ball found and step at 3, clicking "issueSecrete"
        // sets the map flag, and this check then moves to step 4.
        if(m_bBlackDye && m_bMagicBall && m_bSecretMap && m_step == 3)
        {
            m_step = 4;
            LaunchDialogInGame("DigSoniaEnd");
        }
    }
    
    void setActivationForStepState()
    {
        // The exit opens only at step 4. The secret exit is active only after the digicode is
        // solved and before the map is found.
        m_Level.SetInteractiveObjectActive( 0, m_step == 4 ); //exit
        m_Level.SetInteractiveObjectActive( 2, !m_bDigicode ); //computer
        m_Level.SetInteractiveObjectActive( 3, m_bDigicode && !m_bSecretMap); //secret exit
        m_Level.SetInteractiveObjectActive( 5, !m_bSoniaCell ); //plane
        m_Level.SetInteractiveObjectActive( 7, !m_bBlackDye ); //bouteille
        m_Level.SetInteractiveObjectActive( 9, !m_bMagicBall); //kraxx balle
    }
    
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        // The base handler runs first for every click.
        base._OnInteractiveObjectClick(objClick);
        
        switch(objClick.name)
        {
            case "sortie":
                m_gameSession.GoToStage( Stage_Bridge_P2.NAME );
                break;
            case "digicode":
                m_gameSession.GoToStage( Stage_Digicode.NAME );
                break;
            case "issueSecrete":
                LaunchDialogInGame("migHiddenExit");
                Notepad.UnlockNote("NPN_HIDDENEXIT");
                m_bSecretMap = true;
                launchEndDialogIfNeeded();
            break;
            
            case "coiffeuse":
                m_gameSession.GoToStage( Stage_SoniaCell.NAME );
                break;
            case "sonia":
                LaunchDialogInGame("digSoniaNothingToSay");
                break;
            case "teinture":
                LaunchDialogInGame("migTeinture");
                m_bBlackDye = true;
                launchEndDialogIfNeeded();
                // The bottle is hidden at once here; Play hides it again on later visits.
                GameObject.Find("WSonia_Bouteille").SetActive(false);
            break;
            case "armoire":
                LaunchDialogInGame("migMotEtPognon");
                m_bMagicBall = true;
                launchEndDialogIfNeeded();
            break;
        }
    }
    
    #endregion
}
