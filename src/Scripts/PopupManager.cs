/*
 * Owns the list of live popups and the textures and GUI styles they share. Load must run before
 * any launch, since each Popup reads its style's line height when it is built. Every LaunchPopUp,
 * LaunchPopUpYesNo and LaunchPopUpCustom overload ends in the last LaunchPopUpCustom, which adds a
 * Popup with the light or dark look. Update and OnGUI must be called each frame to advance fades,
 * remove finished popups and draw the rest in list order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupManager : Singleton<PopupManager> {
    #region PROPERTIES
    private Texture2D texLeft, texRight, texBKG, texLeftDark, texRightDark, texBKGDark, texAnswerBKG;
    private GUIStyle myStyle, myStyleDark, myBTStyle;
    /// <summary>
    /// Live popups in creation order; OnGUI draws them in this order, so later popups are drawn
    /// over earlier ones.
    /// </summary>
    private List<Popup> m_lstPopups;
    private Vector2 vPosition;
    #endregion

    #region METHODS
    /// <summary>
    /// The list must exist before any launch, Update or OnGUI call touches it.
    /// </summary>
    protected override void OnCreate() {
        m_lstPopups = new List<Popup>();
        base.OnCreate();
    }
    // Init correct textures and styles
    public void Load() {
        // Paths are relative to a Resources folder; a missing asset loads as null and the cast
        // passes the null through.
        texLeft = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/Message_Left");
        texRight = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/Message_Right");
        texBKG = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/Message_BKG");
        texLeftDark = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/MessageDark_Left");
        texRightDark = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/MessageDark_Right");
        texBKGDark = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/MessageDark_BKG");
        texAnswerBKG = (Texture2D)Resources.Load("Common/Standard/UI/Popup/Textures/Message_AnswerBKG");
        // The light and dark text styles differ only in their background texture: both use the
        // same font at size 23, 10 pixels of vertical padding, and centered, word-wrapped rich
        // text.
        myStyle = new GUIStyle();
        myStyle.normal.background = texBKG;
        myStyle.normal.textColor = Color.white;
        myStyle.padding = new RectOffset(0, 0, 10, 10);
        myStyle.font = Singleton<FontManager>.Instance.GetFont("HelveticaNeueLTStd-LtCn");
        myStyle.fontSize = 23;
        myStyle.alignment = TextAnchor.MiddleCenter;
        myStyle.wordWrap = true;
        myStyle.richText = true;
        myStyleDark = new GUIStyle();
        myStyleDark.normal.background = texBKGDark;
        myStyleDark.normal.textColor = Color.white;
        myStyleDark.padding = new RectOffset(0, 0, 10, 10);
        myStyleDark.font = Singleton<FontManager>.Instance.GetFont("HelveticaNeueLTStd-LtCn");
        myStyleDark.fontSize = 23;
        myStyleDark.alignment = TextAnchor.MiddleCenter;
        myStyleDark.wordWrap = true;
        myStyleDark.richText = true;
        // Buttons use a bold font at size 25, with the label pushed down 5 pixels.
        myBTStyle = new GUIStyle();
        myBTStyle.normal.background = texAnswerBKG;
        myBTStyle.normal.textColor = Color.white;
        myBTStyle.font = Singleton<FontManager>.Instance.GetFont("HelveticaNeueLTStd-BdCn");
        myBTStyle.fontSize = 25;
        myBTStyle.fontStyle = FontStyle.Bold;
        myBTStyle.alignment = TextAnchor.MiddleCenter;
        myBTStyle.wordWrap = true;
        myBTStyle.richText = true;
        myBTStyle.contentOffset = new Vector2(0.0f, 5.0f);
    }
    // Stop all popups
    public void Stop() {
        // Each popup is stopped and the list is emptied at once, with no fade-out and no callback.
        foreach (Popup myPopup in m_lstPopups) {
            myPopup.Stop();
        }
        m_lstPopups.Clear();
    }
    // Unload textures
    public void Unload() {
        // Load must run again before new popups are launched, because Popup.OnGUI reads the
        // end-cap textures' sizes.
        texLeft = null;
        texRight = null;
        texBKG = null;
        texLeftDark = null;
        texRightDark = null;
        texBKGDark = null;
        texAnswerBKG = null;
    }
    // Create a simple popup (Okay answer)
    public void LaunchPopUp(string strName, string strBase, CallBackPopup callBack, EPopupAnchor anchor = EPopupAnchor.ANCHOR_MIDDLECENTER, bool bDark = false) {
        // An empty answer array gives a popup with no buttons, answered by a click anywhere with
        // index -1, centered on the GUI manager's original resolution.
        string[] answers = new string[0];
        LaunchPopUpCustom(strName, strBase, callBack, answers, new Vector2(Singleton<GUIManager>.Instance.OriginalWidth / 2, Singleton<GUIManager>.Instance.OriginalHeight / 2), anchor, bDark);
    }
    // Create a simple popup (Okay answer) on textbox
    public void LaunchPopUp(string strName, string strBase, CallBackPopup callBack, Vector2 vPos, EPopupAnchor anchor = EPopupAnchor.ANCHOR_MIDDLECENTER, bool bDark = false) {
        string[] answers = new string[0];
        LaunchPopUpCustom(strName, strBase, callBack, answers, vPos, anchor, bDark);
    }
    // Create a popup with Yes / No answers
    public void LaunchPopUpYesNo(string strName, string strBase, CallBackPopup callBack, EPopupAnchor anchor = EPopupAnchor.ANCHOR_MIDDLECENTER, bool bDark = false) {
        // The callback gets 0 for the localized yes button and 1 for the no button.
        string[] answers = { Singleton<TextManager>.Instance.GetText("BT_YES", "Dictionary", "Common"), Singleton<TextManager>.Instance.GetText("BT_NO", "Dictionary", "Common") };
        LaunchPopUpCustom(strName, strBase, callBack, answers, new Vector2(Singleton<GUIManager>.Instance.OriginalWidth / 2, Singleton<GUIManager>.Instance.OriginalHeight / 2), anchor, bDark);
    }
    // Create a popup with Yes / No answers on textbox
    public void LaunchPopUpYesNo(string strName, string strBase, CallBackPopup callBack, Vector2 vPos, EPopupAnchor anchor = EPopupAnchor.ANCHOR_MIDDLECENTER, bool bDark = false) {
        string[] answers = { Singleton<TextManager>.Instance.GetText("BT_YES", "Dictionary", "Common"), Singleton<TextManager>.Instance.GetText("BT_NO", "Dictionary", "Common") };
        LaunchPopUpCustom(strName, strBase, callBack, answers, vPos, anchor, bDark);
    }
    // Create a popup with a question
    public void LaunchPopUpCustom(string strName, string strBase, CallBackPopup callBack, string[] strAnswer, EPopupAnchor anchor = EPopupAnchor.ANCHOR_MIDDLECENTER, bool bDark = false) {
        LaunchPopUpCustom(strName, strBase, callBack, strAnswer, new Vector2(Singleton<GUIManager>.Instance.OriginalWidth / 2, Singleton<GUIManager>.Instance.OriginalHeight / 2), anchor, bDark);
    }
    // Create a popup with a question on textbox
    public void LaunchPopUpCustom(string strName, string strBase, CallBackPopup callBack, string[] strAnswer, Vector2 vPos, EPopupAnchor anchor = EPopupAnchor.ANCHOR_MIDDLECENTER, bool bDark = false) {
        // bDark picks the dark style and end caps; the button style and answer background are
        // shared by both looks.
        if (bDark)
            m_lstPopups.Add(new Popup(strName, strBase, callBack, strAnswer, vPos, myStyleDark, myBTStyle, texLeftDark, texRightDark, texBKGDark, texAnswerBKG, anchor));
        else
            m_lstPopups.Add(new Popup(strName, strBase, callBack, strAnswer, vPos, myStyle, myBTStyle, texLeft, texRight, texBKG, texAnswerBKG, anchor));
    }
    // Exit a popup
    public void ExitPopUp(string strPopup) {
        // Every popup whose Name, the strName given at launch, matches starts its fade-out.
        bool bFound = false;
        for (int i = 0; !bFound && i < m_lstPopups.Count; i++) {
            if (m_lstPopups[i].Name == strPopup)
                m_lstPopups[i].Exit();
        }
    }
    #region CALLBACK
    public void Update() {
        Popup myPopupStopped = null;
        // The count is read once before the loop. Every popup is updated, but only the last
        // stopped one found is removed per call, so several finished popups leave over successive
        // frames.
        for (int i = m_lstPopups.Count, j = 0; j < i; j++) {
            m_lstPopups[j].Update();
            if (m_lstPopups[j].IsStopped())
                myPopupStopped = m_lstPopups[j];
        }
        if (myPopupStopped != null) {
            m_lstPopups.Remove(myPopupStopped);
            myPopupStopped = null;
        }
    }
    public void OnGUI() {
        // Must be called from a Unity OnGUI context, since each popup draws with GUI calls.
        for (int i = 0; i < m_lstPopups.Count; i++)
            m_lstPopups[i].OnGUI();
    }
    #endregion
    #endregion
}
