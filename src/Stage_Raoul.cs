/// <summary>
/// Sets up the Raoul stage with a "W"-prefixed level name, three dialogs and its ambience. Clicks
/// on GasStation, GunFamilly or TheBest play their dialog, and any other object name is ignored
/// without reaching the base handler.
/// </summary>
public class Stage_Raoul : Stage {
    public Stage_Raoul(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strCommonName = LEVEL_NAME;
        m_aDialog.Add("sceRaoulGas");
        m_aDialog.Add("sceRaoulTheBest");
        m_aDialog.Add("sceRaoulGunFamilly");
        m_strAmbienceMusic = "Raoul_Ambience";
    }
    public static string LEVEL_NAME = "Raoul";
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "GasStation":
            LaunchDialogInGame("sceRaoulGas");
            break;
        case "GunFamilly":
            LaunchDialogInGame("sceRaoulGunFamilly");
            break;
        case "TheBest":
            LaunchDialogInGame("sceRaoulTheBest");
            break;
        }
    }
}
