/*
 * Runs the Carlos cards stage. Clicking the box starts MGBoitier, with a one-time tutorial, and
 * every signal from that minigame is launched as an in-game dialog by name. Winning MGBoitier
 * plays a sound, swaps editable objects and activates object 5 in place of object 0. A win in any
 * other minigame, such as the reward minigame or the card groups, saves completion and launches
 * the reward toward Carlos P4. The level is re-rendered to a texture before each minigame win or
 * quit, and stopped after every win.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_CarlosCards : Stage {
    public static string LEVEL_NAME = "CarlosCards";
    public static string PHASE      = "P4";
    public static string NAME       = PHASE + "_" + LEVEL_NAME;

    public Stage_CarlosCards(GameSession game)
        : base(game) {
        m_strLevel = "MG" + LEVEL_NAME;
        m_strName  = NAME;

        m_strAmbienceMusic = "Carlos_Ambience";

        m_aDialog.Add("migIntro");
        m_aDialog.Add("migTuto");
        m_aDialog.Add("migWin0");
        m_aDialog.Add("migWin1");
        m_aDialog.Add("migWin2");
        m_aDialog.Add("migWin3");
        m_aDialog.Add("migWin4");
        m_aDialog.Add("migWin5");
        m_aDialog.Add("migWin6");
    }

    public override void Play() {
        // Unlike the other stages, the intro is launched before base.Play.
        LaunchDialogInGame("migIntro");
        base.Play();

        m_Level.SetInteractiveObjectActive(5, false);
    }

    private bool m_bTuto = false;

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "Boitier":
                m_Level.StartMinigame("MGBoitier");
                // The tutorial is queued right after the minigame starts, and only on the first
                // click in this instance.
                if (!m_bTuto) {
                    LaunchDialogInGame("migTuto");
                    m_bTuto = true;
                }
                break;
            case "BoitierOpen":
                m_Level.StartMinigame("PoupeeBigReward");
                break;
            case "Group01":
                m_Level.StartMinigame("CardsGroups_01");
                break;
            case "Group02":
                m_Level.StartMinigame("CardsGroups_02");
                break;
            case "Group03":
                m_Level.StartMinigame("CardsGroups_03");
                break;
            case "Group04":
                m_Level.StartMinigame("CardsGroups_04");
                break;
        }
    }

    /// <summary>
    /// The empty body means base.onAnimationStateEnd is never called for this stage.
    /// </summary>
    public override void onAnimationStateEnd(string animName) {
    }

    public override void OnMinigameSignal(string mgName, string signal) {
        if (mgName == "MGBoitier") {
            // The signal string is used directly as a dialog name, so the minigame must send names
            // of dialogs the stage knows, such as those added in the constructor.
            LaunchDialogInGame(signal);
        }
    }

    /// <summary>
    /// Both pre-success and pre-quit refresh the rendered texture of the level.
    /// </summary>
    public override void OnMinigamePreSucceded(string mgName) {
        m_Level.RenderLevelToTexture();
    }

    public override void OnMinigamePreQuit(string mgName) {
        m_Level.RenderLevelToTexture();
    }

    public override void OnMinigameSucceded(string mgName) {
        if (mgName == "MGBoitier") {
            Singleton<SoundManager>.Instance.PlaySound("CarlosCards_BoxOpen");
            m_Level.SetEditableObjectVisible(0, true);
            m_Level.SetEditableObjectVisible(1, false);
            m_Level.SetEditableObjectVisible(2, false);
            m_Level.SetEditableObjectVisible(3, false);
            m_Level.SetInteractiveObjectActive(0, false);
            m_Level.SetInteractiveObjectActive(5, true);
        }
        else {
            Singleton<SaveManager>.Instance.SaveData(NAME, 1);
            LaunchReward(Stage_Carlos_P4.NAME);
        }

        // Runs after both branches, stopping the level after every win.
        m_Level.Play(false);
    }
}
