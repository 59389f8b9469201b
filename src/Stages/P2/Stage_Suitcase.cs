/*
 * Runs the suitcase minigame stage. An intro dialog plays once when the level begins, and clicks
 * on the padlock and the stickers start their sub-minigames, each of which plays a one-time dialog
 * the first time it is played. Winning the wheel minigame sets m_step to 1, which swaps which
 * interactive objects are active and plays the opening animation. Clicking Box or Stole sets a
 * flag, plays a sound, hides a prop and plays a dialog. After any in-game dialog ends with both
 * flags set, the stage saves completion and launches the reward toward Ed2 P2.
 */
#region Imports

using UnityEngine;

#endregion

/// <summary>
/// Represents the state of the Suitcase stage.
/// </summary>
public class Stage_Suitcase : Stage {
    public static string LEVEL_NAME = "Suitcase";
    public static string PHASE = "P2";
    public static string NAME = PHASE + "_" + LEVEL_NAME;

    private bool m_bIntroPlayed;
    private bool m_bLockerPlayed;
    private bool m_bFindPlayed;
    /// <summary>
    /// Backing field for m_step. It starts at 0 and is held only in this instance, not saved.
    /// </summary>
    private int mm_step;
    private bool m_bStole;
    private bool m_bBox;

    public Stage_Suitcase(GameSession game) : base(game) {
        m_strLevel         =  "MG" + LEVEL_NAME;
        m_strName          = NAME;
        m_strAmbienceMusic = "Ed_Ambience";

        m_aDialog.Add("intro");
        m_aDialog.Add("locker");
        m_aDialog.Add("letters");
        m_aDialog.Add("black_stole");
        m_aDialog.Add("box");
    }

    #region Overrides

    protected override void OnLevelBegin() {
        if (!m_bIntroPlayed) {
            m_bIntroPlayed = true;
            LaunchDialogInGame("intro");
        }
    }

    /// <summary>
    /// Every assignment goes through setActivationForStepState, so a new step value and the object
    /// activation it implies cannot drift apart.
    /// </summary>
    protected int m_step {
        get {
            return mm_step;
        }
        set {
            mm_step = value;
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Values other than 0 and 1 leave activation untouched. At step 0 objects 1 and 2 are active
    /// and 0 and 3 are not; step 1 inverts all four.
    /// </summary>
    private void setActivationForStepState() {
        switch (m_step) {
            case 0:
                m_Level.SetInteractiveObjectActive(0, false);
                m_Level.SetInteractiveObjectActive(1, true);
                m_Level.SetInteractiveObjectActive(2, true);
                m_Level.SetInteractiveObjectActive(3, false);
                break;
            case 1:
                m_Level.SetInteractiveObjectActive(0, true);
                m_Level.SetInteractiveObjectActive(1, false);
                m_Level.SetInteractiveObjectActive(2, false);
                m_Level.SetInteractiveObjectActive(3, true);
                break;
        }
    }

    public override void Play() {
        base.Play();

        // Reapplies activation after base setup because m_step is never assigned at step 0, so
        // without this call the step-0 layout would never be applied.
        setActivationForStepState();
    }

    public override void OnMinigamePlay(string mgName) {
        if (mgName == "MGWheel") {
            if (!m_bLockerPlayed) {
                m_bLockerPlayed = true;
                LaunchDialogInGame("locker");
            }
        } else if (mgName == "FindCode") {
            if (!m_bFindPlayed) {
                m_bFindPlayed = true;
                LaunchDialogInGame("letters");
            }
        }
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            // Box and Stole each set their own flag and hide their own prop; the reward check runs
            // later, in OnDialogInGameEnd.
            case "Box":
                m_bBox               = true;
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("bulletbox");
                GameObject.Find("SCase_Boite").SetActive(false);
                LaunchDialogInGame("box");
                break;
            case "Cadenas":
                m_Level.StartMinigame("MGWheel");
                break;
            case "Stickers":
                m_Level.StartMinigame("FindCode");
                break;
            case "Stole":
                m_bStole             = true;
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("etole");
                LaunchDialogInGame("black_stole");
                GameObject.Find("Scase_Chiffon").SetActive(false);
                break;
        }
    }

    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);

        // Runs after every in-game dialog, so completion fires when the second of the two dialogs
        // ends, in either order. For example, if Stole is clicked first, black_stole ends with
        // only m_bStole set and nothing happens; then box ends with both flags set, so NAME is
        // saved as 1 and the reward is launched.
        if (m_bBox && m_bStole) {
            Singleton<SaveManager>.Instance.SaveData(NAME, 1);
            LaunchReward(Stage_Ed2_P2.NAME);
        }
    }

    public override void OnMinigameSucceded(string mgName) {
        if (mgName == "MGWheel") {
            // Assigning through the property applies the step-1 activation before the open
            // animation and sound.
            m_step = 1;
            m_Level.PlayAnimationState("SuitCase_On");
            Singleton<SoundManager>.Instance.PlaySound("Lock_ClosedToOpened");
        }
        else {
            // Any other minigame, here FindCode, returns to the level when it succeeds.
            LaunchLevel();
        }
    }

    #endregion
}
