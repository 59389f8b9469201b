/*
 * Runs the Carlos safe stage; note that LEVEL_NAME is "CarlosSafe", so the level is
 * "MGCarlosSafe". Play starts the intro and deactivates object 2. The digicode minigame plays
 * migFail on each "fail" signal. Winning it deactivates objects 0 and 1, activates object 2, swaps
 * the door renderers and plays migWin. A Bigun win saves completion and launches the reward toward
 * Carlos P4. The level is stopped after every win.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_CarlosChest : Stage {
    public static string LEVEL_NAME = "CarlosSafe";
    public static string PHASE      = "P4";
    public static string NAME       = PHASE + "_" + LEVEL_NAME;

    public Stage_CarlosChest(GameSession game)
        : base(game) {
        m_strLevel         = "MG" + LEVEL_NAME;
        m_strName          = NAME;
        m_aDialog.Add("migIntro");
        m_aDialog.Add("migFail");
        m_aDialog.Add("migWin");
        m_strAmbienceMusic = "Carlos_Ambience";
    }

    public override void Play() {
        base.Play();
        LaunchDialogInGame("migIntro");
        m_Level.SetInteractiveObjectActive(2, false);
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "Digicode":
                m_Level.StartMinigame("MGDigit");
                break;
            case "Picture":
                m_Level.StartMinigame("MGTableau");
                break;
            case "Safe":
                m_Level.StartMinigame("Bigun");
                break;
        }
    }

    public override void OnMinigameSignal(string mgName, string signal) {
        if (mgName == "MGDigit" && signal == "fail") {
            LaunchDialogInGame("migFail");
        }
    }

    public override void OnMinigameSucceded(string mgName) {
        switch (mgName) {
            case "MGDigit":
                m_Level.SetInteractiveObjectActive(0, false);
                m_Level.SetInteractiveObjectActive(1, false);
                m_Level.SetInteractiveObjectActive(2, true);
                // Toggles only the renderers, so the open and closed door objects both stay
                // active.
                GameObject.Find("DoorOpen").renderer.enabled = true;
                GameObject.Find("DoorClose").renderer.enabled = false;
                LaunchDialogInGame("migWin");
                break;
            case "Bigun":
                // MGTableau wins match no case, so they only stop the level.
                Singleton<SaveManager>.Instance.SaveData(NAME, 1);
                LaunchReward(Stage_Carlos_P4.NAME);
                break;
        }

        m_Level.Play(false);
    }
}
