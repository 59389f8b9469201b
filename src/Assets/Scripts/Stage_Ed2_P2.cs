using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Implement game scenario for Ed Chestnut apartement, phase 2
/// </summary>
public class Stage_Ed2_P2 : Stage_Ed2
{
    public static string PHASE = "P2";
    public static string NAME = Stage_Ed2_P2.PHASE + "_" + LEVEL_NAME;

    private int preMgiValue;

    // Constructor
    public Stage_Ed2_P2(GameSession game)
        : base(game)
    {
        m_strName = PHASE + "_" + LEVEL_NAME;

        // Dialogs in game
        m_aDialog.Add("sceEd2Theresa");
        m_aDialog.Add("sceEd2CarlosLetter");
        m_aDialog.Add("sceEd2ThreatLetter");
        m_aDialog.Add("sceEd2Earring");
        m_aDialog.Add("sceEd2Drawer");
        m_aDialog.Add("sceEd2GotoSonia");
        m_aDialog.Add("sceEd2BlankShot");

        // mgd dialog
        m_aDialog.Add("mgdTheresaThemeEdUnwanted");
        m_aDialog.Add("mgdPostMgiEdBriefcase");
        m_aDialog.Add("mgdPrePostMgiEdBriefcase");
        m_aDialog.Add("mgdTheresaThemeEdAndCarlos");
        m_aDialog.Add("mgdPostMgiTheresaDesk");
        m_aDialog.Add("mgdPrePostMgiTheresaDesk");
        m_aDialog.Add("mgdAnalyzeBulletSuitcase");
    }

    /// <summary>
    /// In update entry point
    /// </summary>
    public override void Play()
    {
        base.Play();

        setActivationForStepState();

        if (m_step == 1)
        {
            // Launch A.D. theme on Ed picture (Theresa's unwanted part).
            LaunchDialog("mgdTheresaThemeEdUnwanted");
        }
        else if ((m_bEdSafeOk == true) && (m_bEdSafeSolved == false))
        {
            // Player have read the note but not find Ed safe digit - said A.D. interactive dialog.
            LaunchDialog("mgdPostMgiEdBriefcase");
        }
        else if ((m_bEdSafeOk == true) && (m_bEdSafeSolved == true) && (m_bEdSafeInterroged == false))
        {
            // Player is back, launch A.D. theme on Ed safe's content to know the mean of pokers cards, go to Carlos, etc.
            LaunchDialog("mgdTheresaThemeEdAndCarlos");
        }
        else if ((m_bTheresaDeskOk == true) && (m_bTheresaDeskSolved == false))
        {
            // Player have read the note but not find Theresa's phone number - said A.D. interactive dialog.
            LaunchDialog("mgdPostMgiTheresaDesk");
        }
        else if ((m_bSuitecaseOk == true) && (m_bSuitecaseAnalysed == false))
        {
            // Unlock BLANKSHOT & THERESASTOLE so that they can be analysed.
            Notepad.UnlockClue("NPC_BLANKSHOT");
            Notepad.UnlockClue("NPC_THERESASTOLE");
        }
        else if ((m_bSuitecaseOk == true) && (m_bSuitecaseAnalysed == true) && (m_bSuitecaseInterroged == false))
        {
            // Player analysed the suitcase clues. Ask him about them.
            LaunchDialog("mgdAnalyzeBulletSuitcase");
        }
    }

    #region Step handling
    /// <summary>
    /// m_step = Step at level beginning
    ///     - 0: Default value
    ///     - 1: Both letters have been read
    ///     - 2: Theme on Ed (unwanted) succeeded
    ///     - 10: Level completed
    /// </summary>
    protected int m_step
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Ed2_P2.NAME));
        }
        set
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_Ed2_P2.NAME, value, true);
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Managed carlos' letter
    /// </summary>
    protected bool m_bCarlosLetterOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Ed2_P2.NAME + "CarlosLetter") == 1);
        }
        set
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_Ed2_P2.NAME + "CarlosLetter", (value == true) ? 1 : 0, true);
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Managed Threat letter
    /// </summary>
    protected bool m_bThreatLetterOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Ed2_P2.NAME + "ThreatLetter") == 1);
        }
        set
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_Ed2_P2.NAME + "ThreatLetter", (value == true) ? 1 : 0, true);
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Managed Theresa's earing
    /// </summary>
    protected bool m_bEarringOk
    {
        get
        {
            return (Notepad.IsUnlockedObject("NPC_THERESAEARRING"));
        }
        set
        {
            if (value == true)
            {
                Notepad.UnlockClue("NPC_THERESAEARRING");
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Managed theresa's locked drawer, blackhair dye found.
    /// </summary>
    protected bool m_bDrawerOk
    {
        get
        {
            return (Notepad.IsUnlockedObject("NPC_THERESABLACKDYE"));
        }
        set
        {
            if (value == true)
            {
                Notepad.UnlockClue("NPC_THERESABLACKDYE");
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Get state of Ed safe
    /// </summary>
    protected bool m_bEdSafeInterroged
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_EdSafe.NAME) >= 5);
        }
        set
    {
            if (value == true)
            {
                Singleton<SaveManager>.Instance.SaveData(Stage_EdSafe.NAME, 5, true);
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Get state of Ed safe
    /// </summary>
    protected bool m_bEdSafeSolved
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_EdSafe.NAME) >= 4);
        }
        set
        {
            if (value == true)
            {
                Singleton<SaveManager>.Instance.SaveData(Stage_EdSafe.NAME, 4, true);
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Get state of Ed safe
    /// </summary>
    protected bool m_bEdSafeOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_EdSafe.NAME) >= 3);
        }
    }

    /// <summary>
    /// Get state of suitcase
    /// </summary>
    protected bool m_bSuitecaseOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Suitcase.NAME) >= 1);
        }
    }

    /// <summary>
    /// Get state of suitcase
    /// </summary>
    protected bool m_bSuitecaseAnalysed
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Suitcase.NAME) >= 2);
        }
        set
        {
            if (value == true)
            {
                Singleton<SaveManager>.Instance.SaveData(Stage_Suitcase.NAME, 3, true);
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Get state of suitcase
    /// </summary>
    protected bool m_bSuitecaseInterroged
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_Suitcase.NAME) >= 4);
        }
        set
        {
            if (value == true)
            {
                Singleton<SaveManager>.Instance.SaveData(Stage_Suitcase.NAME, 4, true);
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Get state of Theresa's desk mini game
    /// </summary>
    protected bool m_bTheresaDeskSolved
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_TheresaDesk.NAME) >= 2);
        }
        set
        {
            if (value == true)
            {
                Singleton<SaveManager>.Instance.SaveData(Stage_TheresaDesk.NAME, 2, true);
                setActivationForStepState();
            }
        }
    }

    /// <summary>
    /// Get state of Theresa's desk mini game
    /// </summary>
    protected bool m_bTheresaDeskOk
    {
        get
        {
            return (Singleton<SaveManager>.Instance.GetSavedData(Stage_TheresaDesk.NAME) >= 1);
        }
    }

    /// <summary>
    /// Once every objective is done, go to Sonia.
    /// </summary>
    protected void CheckEndLevel()
    {
        if ((true == m_bSuitecaseInterroged) && (true == m_bTheresaDeskSolved) && (true == m_bEdSafeInterroged) && (true == m_bDrawerOk) && (true == m_bEarringOk) && (true == m_bThreatLetterOk) && (true == m_bCarlosLetterOk) && (m_step == 2))
        {
            m_step = 10;
            LaunchDialogInGame("sceEd2GotoSonia");
        }
    }

    /// <summary>
    /// Update activation according to step state.
    /// </summary>
    private void setActivationForStepState()
    {
        m_Level.SetInteractiveObjectActive(0, !m_bThreatLetterOk); // ThreatLetter
        m_Level.SetInteractiveObjectActive(1, !m_bTheresaDeskSolved); // Phone
        m_Level.SetInteractiveObjectActive(2, !m_bEarringOk); // Earring
        m_Level.SetInteractiveObjectActive(5, !m_bEdSafeSolved); // Safe
        m_Level.SetInteractiveObjectActive(6, !m_bCarlosLetterOk); // CarlosLetter
        m_Level.SetInteractiveObjectActive(8, !m_bDrawerOk); // Drawer
        m_Level.SetInteractiveObjectActive(9, !m_bSuitecaseOk); // Suitcase
    }
    #endregion

    #region Event Handling
    /// <summary>
    /// Interactive dialog has been succeded at not-first try
    /// </summary>
    /// <param name="strDialog">Name dialog</param>
    /// <param name="nbFail">Fail count</param>
    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail)
    {
        switch (strDialog)
        {
            case "mgdTheresaThemeEdUnwanted":
                // set step to move forward to players for discovering ed picture.
                Notepad.UnlockNote("NPN_EDNONGRATA");
                Notepad.UnlockClue("NPC_CARLOSLETTER");
                Notepad.UnlockClue("NPC_THREATLETTER");
                m_step = 2;
                break;

            case "mgdPostMgiEdBriefcase":
                // Ed safe solved, go to it.
                this.m_bEdSafeSolved = true;
                break;

            case "mgdPrePostMgiEdBriefcase":
            case "mgdPrePostMgiTheresaDesk":
                // Set dialog player model, no need to have adapt model for each model
                preMgiValue = nbFail;
                break;

            case "mgdTheresaThemeEdAndCarlos":
                m_bEdSafeInterroged = true;
                Notepad.UnlockNote("NPN_JEWELLERGANG");
                Notepad.UnlockNote("NPN_CARLOSTHREAT");
                Notepad.UnlockClue("NPC_POKERCARDS");
                break;

            case "mgdPostMgiTheresaDesk":
                // Phone solved, get phone number
                this.m_bTheresaDeskSolved = true;
                Notepad.UnlockNote("NPN_WHOISSONIA");
                Notepad.UnlockClue("NPC_SONIAPAPER");
                break;

            case "mgdAnalyzeBulletSuitcase":
                m_bSuitecaseInterroged = true;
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
            case "mgdTheresaThemeEdUnwanted":
                // Try again to get players to understand and get ed safe
                if (m_step == 1)
                {
                    LaunchDialog("mgdTheresaThemeEdUnwanted");
                }
                break;

            case "mgdPostMgiEdBriefcase":
            case "mgdTheresaThemeEdAndCarlos":
                if ((m_bEdSafeOk == true) && (m_bEdSafeSolved == false))
                {
                    // Player have read the note but not find Ed safe digit - said A.D. interactive dialog.
                    LaunchDialog("mgdPrePostMgiEdBriefcase");
                }
                else if ((m_bEdSafeOk == true) && (m_bEdSafeSolved == true) && (m_bEdSafeInterroged == false))
                {
                    // Player is back, launch A.D. theme on Ed safe's content to know the mean of pokers cards, go to Carlos, etc.
                    LaunchDialog("mgdTheresaThemeEdAndCarlos");
                }
                break;

            case "mgdPrePostMgiTheresaDesk":
                // Maybe player give up, go back to Theresa Desk
                if (preMgiValue == 1)
                {
                    m_gameSession.GoToStage(Stage_TheresaDesk.NAME);
                }
                else if (preMgiValue == 2)
                {
                    // Player pass the easy code, have to find modus operandis.
                    LaunchDialog("mgdPostMgiTheresaDesk");
                }
                break;

            case "mgdPostMgiTheresaDesk":
                // You did not find the code
                if (m_bTheresaDeskSolved == false)
                {
                    // Need to give-up, loop on this dialog
                    LaunchDialog("mgdPrePostMgiTheresaDesk");
                }
                break;

            case "mgdPrePostMgiEdBriefcase":
                // Maybe player give up, go back to Ed safe
                if (preMgiValue == 1)
                {
                    m_gameSession.GoToStage(Stage_EdSafe.NAME);
                }
                else if (preMgiValue == 2)
                {
                    // Player pass the easy code, have to find modus operandis.
                    LaunchDialog("mgdPostMgiEdBriefcase");
                }
                break;

            case "mgdAnalyzeBulletSuitcase":
                // Try one more time
                if (m_bSuitecaseInterroged == false)
                {
                    LaunchDialog("mgdAnalyzeBulletSuitcase");
                }
                break;
        }

        // Check whether the level is completed.
        CheckEndLevel();
    }

    /// <summary>
    /// Aim A.D. Check all event to check level end.
    /// </summary>
    /// <param name="strDialog">Ended dialog</param>
    protected override void OnDialogInGameEnd(string strDialog)
    {
        base.OnDialogInGameEnd(strDialog);

        switch (strDialog)
        {
            case "sceEd2CarlosLetter":
            case "sceEd2ThreatLetter":
                // On Letters, when letter completed, move A.D. to Theresa's
                if ((true == m_bCarlosLetterOk) && (true == m_bThreatLetterOk))
                {
                    m_step = 1;
                    LaunchDialog("mgdTheresaThemeEdUnwanted");
                }
                break;

            case "sceEd2GotoSonia":
                m_gameSession.GoToStage(Stage_Sonia_P2.NAME);
                break;
        }

        CheckEndLevel();
    }

    /// <summary>
    /// Checks suitcase analysis once a clue is analysed.
    /// </summary>
    public override void ClueAnalysed(string clueKey)
    {
        base.ClueAnalysed(clueKey);

        // If interrogated suitecase player is in latest case
        if ((true == m_bSuitecaseOk) && (false == m_bSuitecaseAnalysed) && (Notepad.IsClueAnalysed("NPC_BLANKSHOT") == true) && (Notepad.IsClueAnalysed("NPC_THERESASTOLE") == true))
        {
            m_bSuitecaseAnalysed = true;
        }
    }

    /// <summary>
    /// Checks objective completion once notepad is left.
    /// </summary>
    public override void NotepadLeft()
    {
        if ((true == m_bSuitecaseOk) && (true == m_bSuitecaseAnalysed) && (false == m_bSuitecaseInterroged))
        {
            LaunchDialog("mgdAnalyzeBulletSuitcase");
        }
    }
    #endregion

    #region LevelManagement

    /// <summary>
    /// Click on interactive object
    /// </summary>
    /// <param name="objClick">Interactive object clicked</param>
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        if ((true == m_bSuitecaseOk) && (false == m_bSuitecaseInterroged))
        {
            LaunchDialogInGame("sceEd2BlankShot");
        }
        else
        {
            base._OnInteractiveObjectClick(objClick);

            switch (objClick.name)
            {                
                case "ThreatLetter":
                    LaunchDialogInGame("sceEd2ThreatLetter");
                    m_bThreatLetterOk = true;
                    break;

                case "Phone":
                    if (m_bTheresaDeskOk == false)
                    {
                        m_gameSession.GoToStage(Stage_TheresaDesk.NAME);
                    }
                    else
                    {
                        LaunchDialog("mgdPrePostMgiTheresaDesk");
                    }
                    break;

                case "Earring":
                    LaunchDialogInGame("sceEd2Earring");
                    m_bEarringOk = true;
                    break;

                case "Theresa":
                    LaunchDialogInGame("sceEd2Theresa");
                    break;

                case "Safe":
                    if (m_bEdSafeOk == false)
                    {
                        m_gameSession.GoToStage(Stage_EdSafe.NAME);
                    }
                    else if (m_bEdSafeSolved == false)
                    {
                        LaunchDialog("mgdPrePostMgiEdBriefcase");
                    }
                    break;

                case "CarlosLetter":
                    LaunchDialogInGame("sceEd2CarlosLetter");
                    m_bCarlosLetterOk = true;
                    break;

                case "Drawer":
                    LaunchDialogInGame("sceEd2Drawer");
                    m_bDrawerOk = true;
                    break;

                case "Suitcase":
                    if (m_bSuitecaseOk == false)
                    {
                        m_gameSession.GoToStage(Stage_Suitcase.NAME);
                    }
                    break;
            }
        }
    }
    #endregion
}
