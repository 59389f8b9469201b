/// <summary>
/// Forms the base stage for the Ed level: it sets the level and common names, registers three hall
/// search dialogs and the ambient music, and maps clicks on three hall objects to those dialogs.
/// LightOff and LightOn toggle named children of the level root. m_bWasOff records that LightOff
/// ran, so LightOn restores the lamps and rays only after one, while it hides MSk every time.
/// </summary>
public class Stage_Ed : Stage {
    protected bool m_bWasOff;
    public Stage_Ed(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strCommonName = LEVEL_NAME;
        m_aDialog.Add("searchEdHallStand");
        m_aDialog.Add("searchEdHallEd");
        m_aDialog.Add("searchEdHallTheresa");
        m_strAmbienceMusic = "Ed_Ambience";
    }
    public static string LEVEL_NAME = "Ed";
    protected void LightOn() {
        if (m_bWasOff) {
            m_Level.gameObject.transform.Find("LampeInter").gameObject.SetActive(true);
            m_Level.gameObject.transform.Find("lensflare").gameObject.SetActive(true);
            m_Level.gameObject.transform.Find("Raylight").gameObject.SetActive(true);
            m_Level.gameObject.transform.Find("RaylightAVp").gameObject.SetActive(true);
        }
        // MSk is hidden on every call, even when the lamps were never switched off.
        m_Level.gameObject.transform.Find("MSk").gameObject.SetActive(false);
    }
    protected void LightOff() {
        m_bWasOff = true;
        m_Level.gameObject.transform.Find("LampeInter").gameObject.SetActive(false);
        m_Level.gameObject.transform.Find("lensflare").gameObject.SetActive(false);
        m_Level.gameObject.transform.Find("Raylight").gameObject.SetActive(false);
        m_Level.gameObject.transform.Find("RaylightAVp").gameObject.SetActive(false);
    }
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "Stand":
            LaunchDialogInGame("searchEdHallStand");
            break;
        case "TheresaPicture":
            LaunchDialogInGame("searchEdHallTheresa");
            break;
        case "EdPicture":
            LaunchDialogInGame("searchEdHallEd");
            break;
        }
    }
}
