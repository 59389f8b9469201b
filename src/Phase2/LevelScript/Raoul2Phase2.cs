/*
 * Runs the phase-two scene at Raoul's place as a step machine whose progress is stored in
 * SaveManager under keys built from NAME, so it survives leaving the stage and coming back. Play
 * and each boolean flag setter call setActivationForStepState, which switches the clickable
 * objects on or off by index. Clicks launch dialogs or send the session to the toilet and camera
 * stages, and those stages' own saved values are read back through m_bCameraOk and m_bWCOk.
 * Dialog-success callbacks set the flags and unlock notepad entries, and OnDialogEnd relaunches a
 * themed dialog until its flag is set. When the testimony, post-testimony, gun and jail-clothes
 * flags are all true, "migPhaseOver" runs, and its end moves the session to the phase-three bridge
 * stage.
 */
using UnityEngine;

public class Stage_Raoul2_P2 : Stage_Raoul2
{

    public Stage_Raoul2_P2(GameSession game)
        : base(game)
    {

        m_strName = NAME;
        
        // Each dialog name this class launches appears in this list.
        m_aDialog.Add("migRefuse");
        m_aDialog.Add("migExitRefuse");
        m_aDialog.Add("mgdRaoulFirstVisit");
        m_aDialog.Add("mgdRaoulThemeTestimony");
        m_aDialog.Add("mgdRedAfterRaoulTestimony");
        m_aDialog.Add("digCanette");
        m_aDialog.Add("mgdRaoulThemeGun");
        m_aDialog.Add("mgdRaoulThemeNeighborhoodShots");
        m_aDialog.Add("migTenuePrisonnier");
        m_aDialog.Add("migAnalyseTenue");
        m_aDialog.Add("mgdRaoulThemeJailClothes");
        m_aDialog.Add("migPhaseOver");
        
    }

    new public static string PHASE = "P2";
    /// <summary>
    /// NAME is "P2_" plus the base level name. It serves as the stage id given to GoToStage by the
    /// other stages, and as the prefix of every save key below.
    /// </summary>
    public new static string NAME = PHASE + "_" + Stage_Raoul2.LEVEL_NAME;

    public override void Play()
    {

        // After the base setup, activation is re-applied from the saved flags. Objects then
        // reflect progress made on earlier visits or in the camera and toilet stages.
        base.Play();
        
        setActivationForStepState();
        
        // Only one dialog starts per Play, picked in priority order. First comes the Red debrief
        // after the testimony, then the phase end once all four flags hold, then the photos theme
        // once the camera stage is done, then the gun theme once the toilet stage is done, and
        // last the jail-clothes theme once the clue is analysed.
        if(m_step == 1)
        {
            if(m_bRaoulTestimony && !m_bAfterRaoulTestimony) LaunchDialog("mgdRedAfterRaoulTestimony");
            else if(m_bRaoulJailClothes && m_bRaoulGun && m_bAfterRaoulTestimony && m_bRaoulTestimony) LaunchDialogInGame("migPhaseOver");
            else if(m_bCameraOk && !m_bNeighborhoodShots) LaunchDialog("mgdRaoulThemeNeighborhoodShots");
            else if(m_bWCOk && !m_bRaoulGun) LaunchDialog("mgdRaoulThemeGun");
            else if(Notepad.IsClueAnalysed("NPC_JAILCLOTHES") && !m_bRaoulJailClothes) LaunchDialog("mgdRaoulThemeJailClothes");
        }
    }
    

    #region save datas

    /// <summary>
    /// Holds 0 until "mgdRaoulFirstVisit" succeeds and 1 afterwards. Unlike the flag setters, this
    /// setter does not refresh object activation.
    /// </summary>
    protected int m_step
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME); }
        set { Singleton<SaveManager>.Instance.SaveData(NAME, value); }
    }
    protected bool m_bRaoulTestimony
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "RaoulTestimony") == 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "RaoulTestimony", (value ? 1 : 0)); setActivationForStepState();}
    }
    protected bool m_bAfterRaoulTestimony
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "AfterRaoulTestimony") == 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "AfterRaoulTestimony", (value ? 1 : 0)); setActivationForStepState();}
    }
    protected bool m_bCan
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "Can") == 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "Can", (value ? 1 : 0)); setActivationForStepState();}
    }
    protected bool m_bRaoulGun
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "RaoulGun") == 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "RaoulGun", (value ? 1 : 0)); setActivationForStepState();}
    }
    protected bool m_bNeighborhoodShots
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "NeighborhoodShots") == 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "NeighborhoodShots", (value ? 1 : 0)); setActivationForStepState();}
    }
    /// <summary>
    /// The "JailClothes" key holds 0 when nothing is found, 1 when the clothes are found and 2 when
    /// they are analysed. Because this getter tests for at least 1, an analysed state also counts
    /// as found.
    /// </summary>
    protected bool m_bJailClothes
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "JailClothes") >= 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "JailClothes", (value ? 1 : 0)); setActivationForStepState();}
    }
    protected bool m_bJailClothesAnalysed
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "JailClothes") >= 2; }
        // Only true is written, and it writes 2. Assigning false leaves the saved value as it is
        // but still refreshes activation.
        set 
        {
            if(value)
                Singleton<SaveManager>.Instance.SaveData(NAME + "JailClothes", 2); 
            setActivationForStepState();
        }
    }
    protected bool m_bRaoulJailClothes
    {
        get { return Singleton<SaveManager>.Instance.GetSavedData(NAME + "RaoulJailClothes") == 1; }
        set { Singleton<SaveManager>.Instance.SaveData(NAME + "RaoulJailClothes", (value ? 1 : 0)); setActivationForStepState();}
    }
    
    
    /// <summary>
    /// Reads the value that the camera stage saves under its own NAME; that stage writes 1 when all
    /// its photos are viewed. m_bWCOk below reads the toilet stage's saved value the same way.
    /// </summary>
    protected bool m_bCameraOk
    {
        get {
            int result = Singleton<SaveManager>.Instance.GetSavedData(Stage_RingoCamera.NAME);
            return result >= 1;
        }
    }
    protected bool m_bWCOk
    {
        get {
            int result = Singleton<SaveManager>.Instance.GetSavedData(Stage_RingoToilet.NAME);
            return result >= 1;
        }
    }
    #endregion

    #region callback

    /// <summary>
    /// nbFail is not used here, so a success counts however many mistakes were made. Each flag
    /// assignment also refreshes object activation through its setter.
    /// </summary>
    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail)
    {
        switch(strDialog)
        {
            case "mgdRaoulFirstVisit":
                Notepad.UnlockCharacter("NPA_RAOUL");
                // Step 1 switches both Play and the click handler over to their post-first-visit
                // branches.
                m_step = 1;
            break;
            case "mgdRaoulThemeTestimony":
                m_bRaoulTestimony = true;
            break;
            case "mgdRedAfterRaoulTestimony":
                Notepad.UnlockNote("NPN_RAOUL");
                m_bAfterRaoulTestimony = true;
            break;
            case "mgdRaoulThemeGun":
                Notepad.UnlockClue("NPC_RAOULGUN");
                Notepad.UnlockNote("NPN_RAOULGUN");
                Notepad.UnlockNote("NPN_RAOULGUN2");
                m_bRaoulGun = true;
            break;
            case "mgdRaoulThemeNeighborhoodShots":
                Notepad.UnlockClue("NPC_RAOULPHOTO1");
                Notepad.UnlockClue("NPC_RAOULPHOTO2");
                Notepad.UnlockClue("NPC_RAOULPHOTO3");
                Notepad.UnlockClue("NPC_RAOULPHOTO4");
                m_bNeighborhoodShots = true;
            break;
            case "mgdRaoulThemeJailClothes":
                Notepad.UnlockNote("NPN_CLOTHESTRASHCAN");
                m_bRaoulJailClothes = true;
            break;
        }
    }
    protected override void OnDialogEnd(string strDialog)
    {
        base.OnDialogEnd(strDialog);
        
        // This check runs before the switch, so once all four flags hold, the end of any dialog
        // leads to "migPhaseOver" instead of a relaunch.
        if(m_bRaoulJailClothes && m_bRaoulGun && m_bAfterRaoulTestimony && m_bRaoulTestimony)
            LaunchDialogInGame("migPhaseOver");
        else
        switch(strDialog)
        {
            // A successful testimony chains straight into the Red debrief. A failed one launches
            // nothing here, and the player must click "Ringo" again.
            case "mgdRaoulThemeTestimony":
                if(m_bRaoulTestimony)
                    LaunchDialog("mgdRedAfterRaoulTestimony");
                break;
            case "mgdRedAfterRaoulTestimony":
                // These cases relaunch the same dialog until its success callback has set the
                // flag, so the player cannot leave the dialog unresolved.
                if( ! m_bAfterRaoulTestimony) LaunchDialog("mgdRedAfterRaoulTestimony");
                break;
            case "mgdRaoulThemeGun":
                if(! m_bRaoulGun)LaunchDialog("mgdRaoulThemeGun");
                break;
            
            case "mgdRaoulThemeJailClothes":
                if(! m_bRaoulJailClothes)LaunchDialog("mgdRaoulThemeJailClothes");
                break;
        }
    }
    protected override void OnDialogInGameEnd(string strDialog)
    {
        base.OnDialogInGameEnd(strDialog);
    
        switch(strDialog)
        {
            // The end of the manhole dialog is what marks the clothes as found (saved value 1).
            // That deactivates object 7 and blocks other clicks until the clue is analysed.
            case "migTenuePrisonnier":
                Notepad.UnlockClue("NPC_JAILCLOTHES");
                m_bJailClothes = true;
                break;
            
            case "migPhaseOver":
                m_gameSession.GoToStage( Stage_Bridge2_P3.NAME );
                break;
        }
    }

    /// <summary>
    /// The indices follow the inline notes. Object 4 stays active until the camera stage has saved
    /// completion. Collecting the can also hides editable object 0.
    /// </summary>
    private void setActivationForStepState()
    {
        if(m_bCan) m_Level.SetEditableObjectVisible(0, false);
        m_Level.SetInteractiveObjectActive( 0, !m_bCan);
        m_Level.SetInteractiveObjectActive( 1, !m_bRaoulTestimony );//Testimony
        m_Level.SetInteractiveObjectActive( 2, !m_bRaoulGun );//gun
        m_Level.SetInteractiveObjectActive( 4, !m_bCameraOk );//Camera
        m_Level.SetInteractiveObjectActive( 7, !m_bJailClothes );//prisoner clothes
    }

    /// <summary>
    /// Recording the analysis lets NotepadLeft start the jail-clothes theme as soon as the player
    /// closes the notepad.
    /// </summary>
    public override void ClueAnalysed(string clueKey)
    {
        base.ClueAnalysed(clueKey);
        if(clueKey == "NPC_JAILCLOTHES")
            m_bJailClothesAnalysed = true;
    }
    public override void NotepadLeft()
    {
        if(m_bJailClothesAnalysed && !m_bRaoulJailClothes)
            LaunchDialog("mgdRaoulThemeJailClothes");
    }
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {

        // While the clothes are found but not analysed, every click is refused with a prompt to
        // analyse them. The analysed check here reads the notepad, not the saved value.
        if(m_bJailClothes && !Notepad.IsClueAnalysed("NPC_JAILCLOTHES"))
        {
            LaunchDialogInGame("migAnalyseTenue");
            return;
        }
        // There is no return after this line, so "Exit" also reaches the default case of the
        // switch below and is passed to the base handler.
        if(objClick.name=="Exit") LaunchDialogInGame("migExitRefuse");
        // Before the first visit, only Raoul's character object does anything; the can, toilet,
        // camera and manhole are refused.
        if(m_step == 0)
        {
            switch(objClick.name)
            {
                    case "Ringo":
                        LaunchDialog("mgdRaoulFirstVisit");
                        break;
                    case "Can":
                    case "WC":
                    case "Reflex":
                    case "Manhole":
                        LaunchDialogInGame("migRefuse");
                        break;
                    default:
                        base._OnInteractiveObjectClick(objClick);
                        break;
            }
        }
        else
        {
            switch(objClick.name)
            {
                    case "Can":
                        // The can can be collected only once. Its setter hides the object and
                        // disables it.
                        if(!m_bCan)
                        {
                            m_bCan = true;
                            Notepad.UnlockClue("NPC_BEERCAN");
                            LaunchDialogInGame("digCanette");
                        }
                        break;
                    case "Ringo":
                        if(! m_bRaoulTestimony) LaunchDialog("mgdRaoulThemeTestimony");
                    break;
                    case "WC":
						// The toilet and camera objects open separate minigame stages, which
						// return here through LaunchReward with this stage's NAME.
						m_gameSession.GoToStage( Stage_RingoToilet.NAME ); 
                        break;

                    case "Reflex":
						m_gameSession.GoToStage( Stage_RingoCamera.NAME ); 
                        break;
					case "Manhole":
                        LaunchDialogInGame("migTenuePrisonnier");
                        break;
                    default:
                        base._OnInteractiveObjectClick(objClick);
                        break;
            }
        }
    }
    #endregion


}
