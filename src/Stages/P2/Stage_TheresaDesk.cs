/*
 * Runs Theresa's desk stage. An intro dialog plays once, and clicks on Cadran, Article and
 * BlocNote start the minigame named "MG" plus the object's name. The first time the article or
 * notepad minigame is played, it triggers a one-time dialog. Winning the dial minigame launches
 * the phone dialog, and only when that dialog ends does the stage save completion and launch the
 * reward toward Ed2 P2; any other minigame win returns to the level.
 */
#region Imports

using UnityEngine;
using Object = UnityEngine.Object;

#endregion

/// <summary>
/// Represents the state of the Theresa Desk stage.
/// </summary>
public class Stage_TheresaDesk : Stage {
    public static string LEVEL_NAME = "TheresaDesk";
    public static string PHASE      = "P2";
    public static string NAME       = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// Flags that make each of the three dialogs play once per stage instance; none of them is
    /// saved.
    /// </summary>
    private bool m_bIntroPlayed;
    private bool m_bNumbersPlayed  = false;
    private bool m_bPaperPlayed = false;

    public Stage_TheresaDesk(GameSession game) : base(game) {
        m_strLevel         = "MG" + LEVEL_NAME;
        m_strName          = NAME;
        m_aDialog.Add("mgdSoniaOnThePhone");
        m_aDialog.Add("intro");
        m_aDialog.Add("paper");
        m_aDialog.Add("numbers");
        m_strAmbienceMusic = "Ed_Ambience";
    }

    #region Overrides


    /// <summary>
    /// Both branches build the name the same way; for example "Cadran" becomes "MGCadran", which
    /// matches the names checked in OnMinigamePlay and OnMinigameSucceded. Clicks on other objects
    /// do nothing here.
    /// </summary>
    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "Cadran":
                m_Level.StartMinigame("MG" + objClick.name);
                break;
            case "Article":
            case "BlocNote":
                m_Level.StartMinigame("MG" + objClick.name);
                break;
        }
    }

    protected override void OnLevelBegin() {
        if (!m_bIntroPlayed) {
            m_bIntroPlayed = true;
            LaunchDialogInGame("intro");
        }
    }

    public override void OnMinigamePlay(string mgName) {
        if (mgName == "MGArticle") {
            if (!m_bPaperPlayed) {
                m_bPaperPlayed = true;
                LaunchDialogInGame("paper");
            }
        }
        if (mgName == "MGBlocNote") {
            if (!m_bNumbersPlayed) {
                m_bNumbersPlayed = true;
                LaunchDialogInGame("numbers");
            }
        }
    }

    /// <summary>
    /// The dial win does not finish the stage directly; completion waits for the end of the dialog
    /// launched here.
    /// </summary>
    public override void OnMinigameSucceded(string mgName) {
        if (mgName == "MGCadran") {
            LaunchDialog("mgdSoniaOnThePhone");
        }
        else {
            LaunchLevel();
        }
    }

    /// <summary>
    /// Saves NAME as 1 and launches the reward only after the phone dialog has finished.
    /// </summary>
    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
            case "mgdSoniaOnThePhone":
                Singleton<SaveManager>.Instance.SaveData(NAME,1);
                LaunchReward(Stage_Ed2_P2.NAME);
                break;
        }
    }

    #endregion
}
