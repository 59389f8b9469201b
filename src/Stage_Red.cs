/// <summary>
/// Sets up the Red stage with a "W"-prefixed level name, five dialogs and its ambience. Each of the
/// five clickable objects maps to one dialog; note that Stove maps to "sce_strove". Unmatched
/// clicks do nothing, because the base handler is never called.
/// </summary>
public class Stage_Red : Stage {
    public Stage_Red(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strCommonName = LEVEL_NAME;
        m_aDialog.Add("sceCases");
        m_aDialog.Add("sce_Proofs");
        m_aDialog.Add("sce_books");
        m_aDialog.Add("sce_stairs");
        m_aDialog.Add("sce_strove");
        m_strAmbienceMusic = "Red_Ambience";
    }
    public static string LEVEL_NAME = "Red";
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "Cases":
            LaunchDialogInGame("sceCases");
            break;
        case "Proofs":
            LaunchDialogInGame("sce_Proofs");
            break;
        case "Books":
            LaunchDialogInGame("sce_books");
            break;
        case "Stove":
            LaunchDialogInGame("sce_strove");
            break;
        case "Stairs":
            LaunchDialogInGame("sce_stairs");
            break;
        }
    }
}
