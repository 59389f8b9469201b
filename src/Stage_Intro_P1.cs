/*
 * Plays the game intro. The camera is disabled when the level is added. Play shows a full-screen
 * movie, turns the camera back on, and after 0.2 seconds starts the cut_intro dialog, whose end
 * sends the session to Stage_Bridge_P1.
 */
using UnityEngine;

public class Stage_Intro_P1 : Stage {
    public static string LEVEL_NAME = "Red";
    public static string PHASE = "P1";
    public static string NAME = PHASE + "_" + LEVEL_NAME;
    public Stage_Intro_P1(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strName = Stage_Intro_P1.PHASE + "_" + LEVEL_NAME;
        m_aDialog.Add("cut_intro");
    }
    protected override void OnLevelAdded() {
        m_Level.usrCamera.enabled = false;
    }
    public override void Play() {
        base.Play();
        // The movie file name is built from the current language code returned by LangManager.
        Handheld.PlayFullScreenMovie("CUT_Bureau_" + Singleton<LangManager>.Instance.GetLang() + ".mp4", Color.black, FullScreenMovieControlMode.Hidden);
        m_Level.usrCamera.enabled = true;
        WaitAndDo(0.2f, LaunchIntroDialog);
    }
    private void LaunchIntroDialog() {
        LaunchDialog("cut_intro");
    }
    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
        case "cut_intro":
            m_gameSession.GoToStage(Stage_Bridge_P1.NAME);
            break;
        }
    }
}
