/// <summary>
/// Sets up the Raoul2 stage with a "W"-prefixed level name, three dialogs and its ambience. Hook,
/// Subway and Boiler map to dialog names that differ from the object names, and other clicks are
/// ignored.
/// </summary>
public class Stage_Raoul2 : Stage {
    public Stage_Raoul2(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strCommonName = LEVEL_NAME;
        m_aDialog.Add("migMetro");
        m_aDialog.Add("migCrochet");
        m_aDialog.Add("migBoiler");
        m_strAmbienceMusic = "Raoul_Ambience";
    }
    public static string LEVEL_NAME = "Raoul2";
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "Hook":
            LaunchDialogInGame("migCrochet");
            break;
        case "Subway":
            LaunchDialogInGame("migMetro");
            break;
        case "Boiler":
            LaunchDialogInGame("migBoiler");
            break;
        }
    }
}
