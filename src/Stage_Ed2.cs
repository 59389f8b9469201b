/// <summary>
/// Sets up the Ed2 stage with a "W"-prefixed level name, two dialogs and its ambience. Clicks on
/// PizzaBox or Window play their dialog, and any other click is ignored without calling the base
/// handler.
/// </summary>
public class Stage_Ed2 : Stage {
    public Stage_Ed2(GameSession game) : base(game) {
        m_strLevel = "W" + LEVEL_NAME;
        m_strCommonName = LEVEL_NAME;
        m_aDialog.Add("sceEd2PIzzaBox");
        m_aDialog.Add("sceEd2Window");
        m_strAmbienceMusic = "Ed_Ambience";
    }
    public static string LEVEL_NAME = "Ed2";
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "PizzaBox":
            LaunchDialogInGame("sceEd2PIzzaBox");
            break;
        case "Window":
            LaunchDialogInGame("sceEd2Window");
            break;
        }
    }
}
