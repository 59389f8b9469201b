using UnityEngine;

/// <summary>
/// Implement game scenario for Ed Chestnut apartement, phase 2
/// </summary>
public class Stage_Ed_P2 : Stage_Ed
{
    #region Constants

    public static string PHASE = "P2";
    public static string NAME = Stage_Ed_P2.PHASE + "_" + Stage_Ed.LEVEL_NAME;

    #endregion

    private int preClockValue;

    // Stage constructor
    public Stage_Ed_P2(GameSession game) : base(game)
    {
        // Same value as NAME, which also keys the saved step.
        m_strName = PHASE + "_" + LEVEL_NAME;

        // Dialogs

        // Read in game
        m_aDialog.Add("searchEdHallLightOff");
        m_aDialog.Add("searchEdHallLightOn");
        m_aDialog.Add("searchEdHallNoExit");
        m_aDialog.Add("searchEdHallEadrSomeone");

        // Main Dialogs
        m_aDialog.Add("mgdTheresaFirstVisit");
        m_aDialog.Add("mgdPostMgiClock");
        m_aDialog.Add("mgdPrePostMgiClock");
        m_aDialog.Add("mgdTheresaReturn");
        m_aDialog.Add("mgdTheresaReturn_Extro");

        m_aDialog.Add("EndDemo");
    }

    /// <summary>
    /// Root game object 
    /// </summary>
    protected override void OnLevelAdded()
    {
    }

    /// <summary>
    /// Level start
    /// </summary>
    public override void Play()
    {
        base.Play();

        if (m_step == 0)
        {
            LightOff();
            LaunchDialogInGame("searchEdHallLightOff");
        }
        else
        {
            LightOn();

            // Step 3 is saved, so a reload resumes straight into the extro.
            if (m_step == 3)
            {
                LaunchDialog("mgdTheresaReturn_Extro");
            }
            else if ((m_step == 1) && (m_bIsClockOk == true) && (m_bIsClockSolved == false))
            {
                LaunchDialog("mgdPostMgiClock");
            }
            else
            {
                CheckHeardSomeone();
            }
        }

        // Runs after any step change above, so activation matches the final step.
        setActivationForStepState();
    }

    private void CheckHeardSomeone()
    {
        // Promotes step 1 to 2 only when the clock and all three clues are done. The m_step setter
        // saves and refreshes activation, so the dialog below fires on the same call.
        if ((m_step == 1) && (m_bIsClockSolved == true) && (m_bEdPictureOk == true) && (m_bTheresaPictureOk == true) && (m_bStandOk == true))
        {
            m_step = 2;
        }

        if (m_step == 2)
        {
            LaunchDialogInGame("searchEdHallEadrSomeone");
        }
    }

    /// <summary>
    /// Update activation according to step state.
    /// </summary>
    private void setActivationForStepState()
    {
        int iStep = m_step;

        // Object indices must match the level's interactive object order. The light is only
        // clickable while the hall is dark.
        m_Level.SetInteractiveObjectActive(0, (iStep == 0)); // Light

        // Clues are disabled once collected. Step 0 disables everything but the light.
        m_Level.SetInteractiveObjectActive(1, (iStep > 0) && (! m_bStandOk)); // Stand
        m_Level.SetInteractiveObjectActive(2, (iStep > 0) && (! m_bTheresaPictureOk)); // Theresa's picture
        m_Level.SetInteractiveObjectActive(3, (iStep > 0) && (! m_bEdPictureOk)); // Ed's picture
        // A solved clock is disabled here, because once the stored value is 2 the Clock click
        // would route back to the mini game.
        m_Level.SetInteractiveObjectActive(4, (iStep > 0) && (! m_bIsClockSolved)); // Clock

        m_Level.SetInteractiveObjectActive(5, (iStep > 0)); // Exit
        m_Level.SetInteractiveObjectActive(6, (iStep > 0)); // Exit2
    }

    #region Methods
    /// <summary>
    /// m_step = Stage step
    ///     0 = Ed's hall light off
    ///     1 = Ed's hall light on (everything works)
    ///     2 = Ed's hall light on, hall information collected
    ///     3 = Theresa's return dialog answered correctly
    ///     4 = Exit to Ed Chestnut's part 2 allowed.
    /// </summary>
    protected int m_step
    {
        get
        {
            // Saved under NAME, so the step survives leaving and reloading the stage.
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Ed_P2.NAME));
        }
        set
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_Ed_P2.NAME, value, true);
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Get state of madified clock mini game
    /// </summary>
    protected bool m_bIsClockOk
    {
        get
        {
            // Stage_Clock.NAME holds one value for both clock flags: 1 means the mini game was
            // done and 2 means the code was solved. Once it is 2, this returns false again.
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Clock.NAME) == 1);
        }
    }

    /// <summary>
    /// Get state of madified clock mini game
    /// </summary>
    protected bool m_bIsClockSolved
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Clock.NAME) == 2);
        }
        set
        {
            // Writes 2 only when the stored value is 1. Setting true before the mini game is done,
            // or setting false, changes nothing.
            if ((value == true) && (m_bIsClockOk == true))
            {
                Singleton<SaveManager>.Instance.SaveData(Stage_Clock.NAME, 2, true);
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Manage Ed's picture
    /// </summary>
    protected bool m_bEdPictureOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Ed_P2.NAME + "Ed") == 1);
        }
        set
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_Ed_P2.NAME + "Ed", (value == true) ? 1 : 0, true);
            // Each clue setter rechecks the promotion, so whichever clue is collected last
            // triggers the step 2 dialog.
            CheckHeardSomeone();
        }
    }

    /// <summary>
    /// Manage Theresa's picture
    /// </summary>
    protected bool m_bTheresaPictureOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Ed_P2.NAME + "Theresa") == 1);
        }
        set
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_Ed_P2.NAME + "Theresa", (value == true) ? 1 : 0, true);
            CheckHeardSomeone();
        }
    }

    /// <summary>
    /// Manage stand's picture
    /// </summary>
    protected bool m_bStandOk
    {
        get
        {
            return (Notepad.IsUnlockedObject("NPN_STANDDEATH"));
        }
        set
        {
            // The note can only be unlocked here. Setting false never re-locks it.
            if (value == true)
            {
                Notepad.UnlockNote("NPN_STANDDEATH");
                CheckHeardSomeone();
            }
        }
    }
    #endregion

    #region Level Management
    /// <summary>
    /// Delayed call after start sound
    /// </summary>
    private void LaunchLightDialog()
    {
        LaunchDialogInGame("searchEdHallLightOn");
    }

    /// <summary>
    /// A dialog in game is ended
    /// </summary>
    /// <param name="strDialog"></param>
    protected override void OnDialogInGameEnd(string strDialog)
    {
        base.OnDialogInGameEnd(strDialog);

        switch (strDialog)
        {
            case "searchEdHallEadrSomeone":
                // Saved before the license check, so it is recorded even when the demo ends here.
                Singleton<SaveManager>.Instance.SaveData("FULLGAME", 1, true);

                // If licence not unlocked, end of demo
                if (Singleton<LicenseMng>.Instance.IsUnlock())
                {
                    LaunchDialog("mgdTheresaFirstVisit");
                }
                else
                {
                    LaunchDialogInGame("EndDemo");
                }
                break;

            case "searchEdHallStand":
                m_bStandOk = true;
                break;

            case "searchEdHallEd":
                m_bEdPictureOk = true;
                break;

            case "searchEdHallTheresa":
                m_bTheresaPictureOk = true;
                break;

            case "EndDemo":
                Stop();
                break;
        }
    }

    /// <summary>
    /// Interactive dialog has been succeded at not-first try
    /// </summary>
    /// <param name="strDialog">Name dialog</param>
    /// <param name="nbFail">Fail count</param>
    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail)
    {
        switch (strDialog)
        {
            case "mgdPostMgiClock":
                // Clock solved, go to introduce Ed
                this.m_bIsClockSolved = true;
                Notepad.UnlockNote("NPN_CUCKOOTOKILL");
                Notepad.UnlockClue("NPC_BULLETCLOCK");
                Notepad.UnlockCharacter("NPA_THERESA");
                break;

            case "mgdPrePostMgiClock":
                // Set dialog player model, no need to have adapt model for each model
                preClockValue = nbFail;
                break;

            case "mgdTheresaReturn":
                // Only a run ending with no failures advances to step 3. OnDialogEnd then chooses
                // between the extro and a replay.
                if (nbFail == 0)
                {
                    // Player gave the last correct answer, so move to end dialog
                    m_step = 3;
                }
                
                break;
        }
    }

    /// <summary>
    /// Try again dialog
    /// </summary>
    /// <param name="strDialog"></param>
    protected override void OnDialogEnd(string strDialog)
    {
        base.OnDialogEnd(strDialog);

        switch (strDialog)
        {
            case "mgdTheresaReturn_Extro":
                // Step 4 is the only state that lets MoveToEd2 leave to Stage_Ed2_P2.
                m_step = 4;
                break;

            case "mgdTheresaReturn":
                // Maybe player need to look a ways to get around
                if (m_step == 3)
                {
                    LaunchDialog("mgdTheresaReturn_Extro");
                }
                else
                {
                    LaunchDialog("mgdTheresaReturn");
                }
                break;

            case "mgdTheresaFirstVisit":
                LaunchDialog("mgdTheresaReturn");
                break;

            case "mgdPostMgiClock":
                // You did not find the code
                if (m_bIsClockSolved == false)
                {
                    // Need to give-up, loop on this dialog
                    LaunchDialog("mgdPrePostMgiClock");
                }

                // When nothing happend
                CheckHeardSomeone();
                break;

            case "mgdPrePostMgiClock":
                // Maybe player give up, go back to the clock
                if (preClockValue == 1)
                {
                    m_gameSession.GoToStage(Stage_Clock.NAME);
                }
                else if (preClockValue == 2)
                {
                    // Player pass the easy code, have to find modus operandis.
                    LaunchDialog("mgdPostMgiClock");
                }
                break;
        }
    }

    /// <summary>
    /// Click on interactive object
    /// </summary>
    /// <param name="objClick">Interactive object clicked</param>
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        base._OnInteractiveObjectClick(objClick);

        switch (objClick.name)
        {
            case "Light":
                // The step is saved before the light sound and dialog start.
                m_step = 1;
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("LightOn", false, 1.0f);
                LightOn();
                // The 0.8 second delay lets the LightOn sound play before the dialog starts.
                WaitAndDo(0.8f, LaunchLightDialog);
                break;

            case "Clock":
                // Player has not done the clock mini game yet
                if (m_bIsClockOk == false)
                {
                    m_gameSession.GoToStage(Stage_Clock.NAME);
                }
                else // Player need to determinate code
                {
                    LaunchDialog("mgdPrePostMgiClock");
                }
                break;

            case "MoveToEd2":
                if (m_step >= 4)
                {
                    m_gameSession.GoToStage(Stage_Ed2_P2.NAME);
                }
                else
                {
                    LaunchDialogInGame("searchEdHallNoExit");
                }
                break;
            case "Exit":
                LaunchDialogInGame("searchEdHallNoExit");
                break;
        }
    }
    #endregion
}
