/*
 * Runs the safe mini-game level. Four wheel mini-games each light one indicator, and once all four
 * succeed the door animation opens the safe, exposing seven papers and a card. Progress is saved
 * under NAME as an integer: 1 means the door is open, 2 the card is taken, and 3 the card is taken
 * and all papers are read. Play reads that value back to restore the door, indicators, card and
 * clickable objects, and Stage_Ed2_P2 later reads it and writes higher values. Clicks start
 * mini-games whose names the success and quit handlers match on.
 */
using UnityEngine;

/// <summary>
/// Implement Ed's safe mini-game level, phase 2
/// </summary>
public class Stage_EdSafe : Stage
{
    #region Constants
    public static string LEVEL_NAME = "EddyChest";
    public static string PHASE = "P2";
    public static string NAME = Stage_EdSafe.PHASE + "_" + Stage_EdSafe.LEVEL_NAME;
    #endregion

    /// <summary>
    /// Per-wheel success flags; Play never restores them from the save, so only the door-open state
    /// survives a reload.
    /// </summary>
    private bool m_molette11Ok;
    private bool m_moletteSoundOk;
    private bool m_moletteX5Ok;
    private bool m_moletteX7Ok;
    private bool m_carteOk;
    /// <summary>
    /// Bit mask of papers read, bit 0 for Paper1 up to bit 6 for Paper7; 127 means all seven. It is
    /// not saved.
    /// </summary>
    private int m_newspaper;
    private GameObject m_carteGO;
    private bool m_bIntroPlayed;
    private bool m_bMgPlayed;

    // Constructor
    public Stage_EdSafe(GameSession game)
        : base(game)
    {
        m_strLevel = "MG" + LEVEL_NAME;
        m_strName = Stage_EdSafe.NAME;
        m_strAmbienceMusic = "Ed_Ambience";

        m_aDialog.Add("intro");
        m_aDialog.Add("safe_open");
        m_aDialog.Add("first_wheel");
    }

    #region Methods
    /// <summary>
    /// m_step = Stage step
    ///    - 0 = Nothing done
    ///    - 1 = Safe opened
    ///    - 2 = Card found
    ///    - 3 = Everything done
    /// </summary>
    private int mm_step = 0;
    /// <summary>
    /// In-memory mirror of the stage step, seeded by Play from the saved value, which can exceed 3
    /// once Stage_Ed2_P2 raises it. Setting it refreshes which objects are clickable.
    /// </summary>
    protected int m_step
    {
        get
        {
            return (mm_step);
        }
        set
        {
            UnityEngine.Debug.Log("set step " + value);
            mm_step = value;
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Update activation according to step state.
    /// </summary>
    private void setActivationForStepState()
    {
        int iStep = m_step;

        // Objects 0 to 3 are clickable only before the door opens, 4 to 10 only after it, and 11
        // only after it while the card is not yet taken.
        m_Level.SetInteractiveObjectActive(0, (iStep == 0));
        m_Level.SetInteractiveObjectActive(1, (iStep == 0));
        m_Level.SetInteractiveObjectActive(2, (iStep == 0));
        m_Level.SetInteractiveObjectActive(3, (iStep == 0));

        m_Level.SetInteractiveObjectActive(4, (iStep > 0));
        m_Level.SetInteractiveObjectActive(5, (iStep > 0));
        m_Level.SetInteractiveObjectActive(6, (iStep > 0));
        m_Level.SetInteractiveObjectActive(7, (iStep > 0));
        m_Level.SetInteractiveObjectActive(8, (iStep > 0));
        m_Level.SetInteractiveObjectActive(9, (iStep > 0));
        m_Level.SetInteractiveObjectActive(10, (iStep > 0));
        m_Level.SetInteractiveObjectActive(11, ((iStep > 0) & (!m_carteOk)));
    }
    #endregion

    #region Level Management
    /// <summary>
    /// Indicator objects filled by Play; index 3 lights for Molette11, 2 for MoletteSound, 1 for
    /// MoletteX5, 0 for MoletteX7.
    /// </summary>
    private GameObject[] lockerWinGos = new GameObject[4];


    // Level start
    protected override void OnLevelBegin()
    {
        // The intro plays once per instance; Play also marks it played when the save shows the
        // door already opened.
        if (!m_bIntroPlayed)
        {
            m_bIntroPlayed = true;
            LaunchDialogInGame("intro");
        }
    }

    /// <summary>
    /// Root game object 
    /// </summary>
    public override void Play()
    {
        base.Play();

        int iValue = Singleton<SaveManager>.Instance.GetSavedData(Stage_EdSafe.NAME);

        for (int index = 0; index < 4; ++index)
        {
            // Names run LightBlueWin01 to LightBlueWin04, and each must exist in the scene, since
            // Find returns null otherwise and SetActive would then throw.
            lockerWinGos[index] = GameObject.Find("LightBlueWin0" + (index + 1));
            lockerWinGos[index].SetActive(iValue > 0);
        }

        if (iValue >= 1)
        {
            m_bIntroPlayed = true;
            m_bMgPlayed = true;
            // Restores the open door by jumping to the end of its opening animation instead of
            // playing it.
            m_Level.GoToEndOfAnimation("Door_CloseToOpen");
        }

        m_carteGO = GameObject.Find("Carte");
        if (iValue >= 2)
        {
            m_carteOk = true;
            m_carteGO.SetActive(false);
        }

        // Example: a saved 2 gives step 2, so the wheels are inactive, the papers are clickable
        // and the card object is hidden.
        m_step = iValue;
        setActivationForStepState();
    }

    /// <summary>
    /// Call when a mini-game start
    /// </summary>
    public override void OnMinigamePlay(string mgName)
    {
        // Fires on the first start of any mini-game in this instance, because mgName is not
        // checked.
        if (!m_bMgPlayed)
        {
            m_bMgPlayed = true;
            LaunchDialogInGame("first_wheel");
        }
    }

    /// <summary>
    /// Call when a mini-game is completed
    /// </summary>
    public override void OnMinigamePreSucceded(string mgName)
    {
        switch (mgName)
        {
            // Each wheel sets its flag and lights its indicator, then re-renders the level to
            // texture.
            case "ED_Molette11":
                m_molette11Ok = true;
                lockerWinGos[3].SetActive(true);
                m_Level.RenderLevelToTexture();
                break;

            case "ED_MoletteSound":
                m_moletteSoundOk = true;
                lockerWinGos[2].SetActive(true);
                m_Level.RenderLevelToTexture();
                break;

            case "ED_MoletteX5":
                m_moletteX5Ok = true;
                lockerWinGos[1].SetActive(true);
                m_Level.RenderLevelToTexture();
                break;

            case "ED_MoletteX7":
                m_moletteX7Ok = true;
                lockerWinGos[0].SetActive(true);
                m_Level.RenderLevelToTexture();
                break;

            case "CarteHD":
                // Taking the card saves 2 immediately, so Play hides it again on later visits.
                Singleton<SaveManager>.Instance.SaveData(Stage_EdSafe.NAME, 2, true);
                m_carteGO.SetActive(false);
                m_carteOk = true;
                setActivationForStepState();
                m_Level.RenderLevelToTexture();
                break;

            default:
                break;
        }
    }

	public override void onAnimationStateEnd(string animName)
    {
        switch (animName)
        {
            case "Door_CloseToOpen":
                // The door finished opening, so the safe_open dialog starts.
                LaunchDialogInGame("safe_open");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Call when a mini-game is completed
    /// </summary>
    public override void OnMinigameSucceded(string mgName)
    {
        // All wheels are ok, then open the door
        if ((0 == m_step) && (true == m_molette11Ok) && (true == m_moletteSoundOk) && (true == m_moletteX5Ok) && (true == m_moletteX7Ok))
        {
            // Reached only at step 0 with all four wheel flags set; step becomes 1 and 1 is saved,
            // so Play restores the open door later.
            m_Level.PlayAnimationState("Door_CloseToOpen");
            m_bCancelClickSound = true;
            Singleton<SoundManager>.Instance.PlaySound("ChestHandle_ClosedToOpened", false, 1.0f);

            // Set step
            m_step = 1;

            // Save stage state
            Singleton<SaveManager>.Instance.SaveData(Stage_EdSafe.NAME, 1, true);
        }
        // Card found and all papers read, then level is completed
        else if ((m_step == 1) && (m_carteOk == true) && (m_newspaper == 127))
        {
            // Requires step exactly 1; saves 3 and launches the reward for Stage_Ed2_P2.
            Singleton<SaveManager>.Instance.SaveData(Stage_EdSafe.NAME, 3, true);
            LaunchReward(Stage_Ed2_P2.NAME);
        }
        // Play random animation on "wrong" combinaison.
        else
        {
            // Any other success, such as one wheel among several, replays the level via
            // Play(false).
            m_Level.Play(false);
        }
    }

    /// <summary>
    /// Call when a mini-game quit
    /// </summary>
    public override void OnMinigameQuit(string mgName)
    {
        switch (mgName)
        {
            case "Paper1HD":
            case "Paper2HD":
            case "Paper3HD":
            case "Paper4HD":
            case "Paper5HD":
            case "Paper6HD":
            case "Paper7HD":
                // mgName[5] is the digit in PaperNHD, so Paper1HD sets bit 0 and Paper7HD sets bit
                // 6; the & 31 keeps the shift count in range. Reading a paper again sets the same
                // bit.
                m_newspaper |= (1 << ((mgName[5] - '1') & 31));
                break;
        }

        // With the door open, the card taken and mask 127, it saves 3, which Stage_Ed2_P2 reads as
        // the safe being done, then returns to that stage.
        if ((m_step >= 1) && (m_carteOk == true) && (m_newspaper == 127))
        {
            Singleton<SaveManager>.Instance.SaveData(Stage_EdSafe.NAME, 3, true);
            m_gameSession.GoToStage(Stage_Ed2_P2.NAME);
        }
    }

    /// <summary>
    /// Click on interactive object
    /// </summary>
    /// <param name="objClick">Interactive object clicked</param>
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        switch (objClick.name)
        {
            case "Molette11":
            case "MoletteX7":
            case "MoletteX5":
            case "MoletteSound":
                // The ED_ prefix yields the names OnMinigamePreSucceded matches; for example,
                // MoletteX5 starts ED_MoletteX5.
                m_Level.StartMinigame("ED_" + objClick.name);
                break;
            case "Paper1":
            case "Paper2":
            case "Paper3":
            case "Paper4":
            case "Paper5":
            case "Paper6":
            case "Paper7":
                // For example, Paper1 starts Paper1HD, and quitting it sets bit 0 of m_newspaper.
                m_Level.StartMinigame(objClick.name + "HD");
                break;
            case "CarteInteractive":
                m_Level.StartMinigame("CarteHD");
                break;
        }
    }
    #endregion
}
