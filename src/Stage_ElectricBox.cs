/*
 * Runs the electric-box puzzle: a padlock minigame opens the box, then a switch minigame lights
 * the icon and saves the stage as done. Play resets the box and light icons to their closed, unlit
 * state on each entry. Each minigame success starts an animation, and onAnimationStateEnd
 * continues the sequence when it finishes, either enabling the switch or launching the reward
 * toward Raoul's stage.
 */
using UnityEngine;

public class Stage_ElectricBox : Stage {
    public static string LEVEL_NAME = "ElectricBox";
    public static string PHASE = "P1";
    public static string NAME = PHASE + "_" + LEVEL_NAME;
    private GameObject m_boxOpen;
    private GameObject m_boxClosed;
    private GameObject m_codeWin;
    private GameObject m_lightIcone;
    private GameObject[] m_pointLightIcones;
    /// <summary>
    /// These instance flags limit the intro and padlock dialogs to one showing per stage object,
    /// not per save.
    /// </summary>
    private bool m_bIntroPlayed;
    private bool m_bIntroCadenasPlayed;
    public Stage_ElectricBox(GameSession game) : base(game) {
        m_strLevel = LEVEL_NAME;
        m_strName = NAME;
        m_strAmbienceMusic = "Raoul_Ambience";
        m_aDialog.Add("intro");
        m_aDialog.Add("cylinder");
        m_aDialog.Add("warning");
        m_aDialog.Add("logo");
        m_aDialog.Add("cadenas");
        m_aDialog.Add("box");
        m_aDialog.Add("schema");
        m_aDialog.Add("win");
    }
    public override void Play() {
        base.Play();
        m_codeWin = GameObject.Find("CodeWin");
        m_lightIcone = GameObject.Find("LightIcone");
        m_pointLightIcones = new GameObject[4];
        // The loop runs from 1 to 4 to match the suffixes 01 to 04, storing each object at index i
        // - 1.
        for (int i = 1; i <= 4; ++i) {
            m_pointLightIcones[i - 1] = GameObject.Find("PointLightIcone0" + i);
            m_pointLightIcones[i - 1].SetActive(false);
        }
        m_boxOpen = GameObject.Find("ElectricBoxOpen");
        m_boxClosed = GameObject.Find("ElectricBoxClose");
        m_boxClosed.SetActive(true);
        m_boxOpen.SetActive(false);
        m_lightIcone.SetActive(false);
        m_codeWin.SetActive(false);
        // Object 0 stays clickable until the padlock minigame succeeds. Object 1 waits for the
        // box-opening animation to end.
        m_Level.SetInteractiveObjectActive(0, true);
        m_Level.SetInteractiveObjectActive(1, false);
    }
    protected override void OnLevelBegin() {
        if (!m_bIntroPlayed) {
            m_bIntroPlayed = true;
            LaunchDialogInGame("intro");
        }
    }
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "CadenasInteraction":
            m_Level.StartMinigame("Cadenas");
            break;
        case "InterrupteurInteraction":
            m_Level.StartMinigame("Interrupteur");
            break;
        default:
            // Any other clicked object name is used directly as a dialog name, so object names
            // must match the registered dialogs.
            LaunchDialogInGame(objClick.name);
            break;
        }
    }
    public override void OnMinigamePlay(string mgName) {
        if (mgName == "Cadenas" && !m_bIntroCadenasPlayed) {
            m_bIntroCadenasPlayed = true;
            LaunchDialogInGame("cadenas");
        }
    }
    public override void OnMinigameSucceded(string mgName) {
        switch (mgName) {
        case "Cadenas":
            m_boxOpen.SetActive(true);
            m_Level.SetInteractiveObjectActive(0, false);
            m_Level.PlayAnimationState("EBoxCloseToOpen");
            Singleton<SoundManager>.Instance.PlaySound("Door");
            break;
        case "Interrupteur":
            for (int i = 0; i < 4; ++i)
                m_pointLightIcones[i].SetActive(true);
            m_lightIcone.SetActive(true);
            m_Level.SetInteractiveObjectActive(1, false);
            m_Level.PlayAnimationState("LightIcone_OffToOn");
            Singleton<SoundManager>.Instance.PlaySound("Focus");
            // The bridge stages read this saved 1 as the electric box being done.
            Singleton<SaveManager>.Instance.SaveData(NAME, 1);
            break;
        }
    }
    public override void onAnimationStateEnd(string animName) {
        switch (animName) {
        case "EBoxCloseToOpen":
            m_Level.SetInteractiveObjectActive(1, true);
            // The closed model is hidden only after the animation ends, so both models show while
            // it plays.
            m_boxClosed.SetActive(false);
            LaunchDialogInGame("box");
            break;
        case "LightIcone_OffToOn":
            LaunchReward(Stage_Raoul_P1.NAME);
            break;
        }
    }
}
