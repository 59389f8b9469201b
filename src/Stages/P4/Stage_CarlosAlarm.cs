/*
 * Runs the Carlos alarm minigame stage. Play starts the intro, and clicking MG starts minigame
 * "MG1"; the first play shows a tutorial once. Signals "6", "7" and "9" from the minigame launch
 * help dialogs. On the first pre-success, the stage hides objects, shows another one and
 * re-renders the level to a texture. On success it stops the level and plays migWin, whose end
 * launches the reward toward Carlos P4; this stage saves no data itself.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_CarlosAlarm : Stage {
    public static string LEVEL_NAME = "CarlosAlarm";
    public static string PHASE      = "P4";
    public static string NAME       = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// 0 until the first pre-success and only ever set to 1, so the object swap runs once per
    /// instance.
    /// </summary>
    private int m_step;

    public Stage_CarlosAlarm(GameSession game)
        : base(game) {
        m_strLevel = "MG" + LEVEL_NAME;
        m_strName  = NAME;

        m_aDialog.Add("migIntro");
        m_aDialog.Add("migTuto");
        m_aDialog.Add("migWin");
        m_aDialog.Add("help2");
        m_aDialog.Add("help3");
        m_aDialog.Add("help4");
    }

    #region Overrides

    public override void Play() {
        base.Play();
        LaunchDialogInGame("migIntro");
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "MG":
                m_Level.StartMinigame("MG1");
                break;
        }
    }

    public override void OnMinigamePreSucceded(string mgName) {
        if (m_step == 0) {
            m_step = 1;
            m_Level.SetInteractiveObjectActive(0, false);
            m_Level.SetEditableObjectVisible(0, false);
            m_Level.SetEditableObjectVisible(1, false);
            m_Level.SetEditableObjectVisible(2, true);
            // Called after the visibility changes, so the rendered image includes them.
            m_Level.RenderLevelToTexture();
        }
    }

    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);

        if (strDialog == "migWin") {
            LaunchReward(Stage_Carlos_P4.NAME);
        }
    }

    public override void OnMinigameSucceded(string mgName) {
        m_Level.Play(false);
        LaunchDialogInGame("migWin");
    }

    public override void OnMinigamePlay(string mgName) {
        // bTuto is held only in memory, so the tutorial plays once per stage instance.
        if (!bTuto) {
            LaunchDialogInGame("migTuto");
            bTuto = true;
        }
    }

    private bool bTuto = false;

    private void SetTuto(string strTuto) {
        LaunchDialogInGame(strTuto);
    }

    /// <summary>
    /// Signals are compared as strings; any other value is ignored.
    /// </summary>
    public override void OnMinigameSignal(string mgName, string signal) {
        switch (signal) {
            case "6":
                SetTuto("help2");
                break;
            case "7":
                SetTuto("help3");
                break;
            case "9":
                SetTuto("help4");
                break;
        }
    }

    #endregion
}
