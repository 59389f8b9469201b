/// <summary>
/// Abstract base that sets up the shared Sonia level: a "W"-prefixed level name, five dialogs and
/// the Sonia ambience. It cannot be created itself, so derived classes inherit this click mapping.
/// The lowercase object names and "TV" must match exactly, and other clicks are ignored.
/// </summary>
public abstract class Stage_Sonia : Stage {
    public Stage_Sonia(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strCommonName = LEVEL_NAME;
        m_aDialog.Add("migVentilo");
        m_aDialog.Add("migTele");
        m_aDialog.Add("migCanape");
        m_aDialog.Add("migTrappe");
        m_aDialog.Add("migvue");
        m_strAmbienceMusic = "Sonia_Ambience";
    }
    public static string LEVEL_NAME = "Sonia";
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "ventilo":
            LaunchDialogInGame("migVentilo");
            break;
        case "vue":
            LaunchDialogInGame("migvue");
            break;
        case "trappe":
            LaunchDialogInGame("migTrappe");
            break;
        case "canape":
            LaunchDialogInGame("migCanape");
            break;
        case "TV":
            LaunchDialogInGame("migTele");
            break;
        }
    }
}
