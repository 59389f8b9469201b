/*
 * Shows one on-screen message with optional answer buttons, drawn with Unity's immediate-mode GUI.
 * PopupManager creates it and calls Update and OnGUI each frame. Update drives a 0.3 s fade-in,
 * then the idle state, and after Exit a 0.3 s fade-out that ends in Stop; IsStopped then lets the
 * manager drop it. OnGUI sizes the message to its text, places the block against an anchor point
 * and reports a clicked button through the callback. Update reports -1 for a click when there are
 * no buttons.
 */
using UnityEngine;

public class Popup {
    #region PROPERTIES
    private Texture2D texLeft, texRight;
    private GUIStyle myStyle, myBTStyle;
    private EPopupAnchor anchor;
    private float fHeight, fWidth, lineHeight, leftWidth, rightWidth, totalWidth, textWidth, totalHeight;
    private GUIContent textContent;
    private string[] answersContent;
    private Vector2 vPosition;
    private float posX, posY;
    private float fAlpha, fStartTime;
    /// <summary>
    /// bStart means the popup is alive; bIntro and bExtro mean it is fading in or out; bWait means
    /// an answer was already reported, so the buttons stop calling back.
    /// </summary>
    private bool bStart, bExtro, bIntro, bInit, bWait;
    private CallBackPopup mCallBack;
    private string m_strName;
    /// <summary>
    /// Width bounds and step count for CalcWidth's search for the narrowest message width.
    /// </summary>
    private float widthMin = 100.0f;
    private float widthMax = 475.0f;
    private int iStepWidth = 5;
    private readonly float btHeight = 32.0f;
    private readonly float btWidth = 128.0f;
    private readonly float gapV = 5.0f;
    private readonly float gapH = 10.0f;
    private float fFadeTime = 0.3f;
    #endregion

    #region CONSTRUCTOR
    public Popup(string strName, string strBase, CallBackPopup callBack, string[] strAnswer, Vector2 vPos, GUIStyle styleText, GUIStyle styleBT, Texture2D tLeft, Texture2D tRight, Texture2D tBKG, Texture2D tAnswerBKG, EPopupAnchor popupAnchor) {
        m_strName = strName;
        vPosition = vPos;
        mCallBack = callBack;
        texLeft = tLeft;
        texRight = tRight;
        myStyle = styleText;
        myBTStyle = styleBT;
        anchor = popupAnchor;
        textContent = new GUIContent(Singleton<TextManager>.Instance.GetText(strName, "Dictionary", strBase));
        answersContent = strAnswer;
        // One text line including the style's top and bottom padding, used to tell short messages
        // from long ones.
        lineHeight = myStyle.lineHeight + myStyle.padding.top + myStyle.padding.bottom;
        Start();
    }
    #endregion

    #region METHODS
    public string Name {
        get { return m_strName; }
    }
    // Is popup finished ?
    public bool IsStopped() {
        return !bStart;
    }
    // Start fade in
    private void Start() {
        bInit = false;
        bIntro = true;
        bStart = true;
        fStartTime = Time.time;
        bWait = false;
    }
    // Stop popup
    public void Stop() {
        bStart = false;
    }
    // Start fade out
    public void Exit() {
        bExtro = true;
        fStartTime = Time.time;
    }
    #region CALLBACK
    public void Update() {
        if (!bStart)
            return;
        // Measured from whichever of Start or Exit last set fStartTime.
        float fElapsed = Time.time - fStartTime;
        if (bIntro) {
            if (fElapsed > fFadeTime) {
                bIntro = false;
                fAlpha = 1.0f;
            } else {
                // Example: 0.15 s into the fade gives alpha 0.15 / 0.3 = 0.5.
                fAlpha = fElapsed / fFadeTime;
            }
            return;
        }
        if (bExtro) {
            if (fElapsed > fFadeTime) {
                bExtro = false;
                fAlpha = 0.0f;
                // Stop makes IsStopped true, which is what PopupManager.Update waits for before
                // removing the popup.
                Stop();
            } else {
                fAlpha = 1.0f - fElapsed / fFadeTime;
            }
            return;
        }
        fAlpha = 1.0f;
        // Without answers, a click anywhere answers the popup
        if (answersContent.Length == 0 && Input.GetMouseButtonDown(0)) {
            // Answering does not hide the popup; it stays shown until Exit runs the fade-out.
            mCallBack(m_strName, -1);
            bWait = true;
        }
    }
    public void OnGUI() {
        if (!bStart)
            return;
        Singleton<GUIManager>.Instance.BeginGUI();
        if (!bInit) {
            // Height the text needs at the widest allowed width, 475. In the longer case,
            // CalcWidth only narrows when this equals exactly three lines; a taller text keeps
            // width 475, because the first try already changes the height.
            fHeight = myStyle.CalcHeight(textContent, widthMax);
            // One or two lines keep their height, longer texts are spread over three lines
            if (fHeight <= lineHeight * 2.0f)
                fWidth = CalcWidth(fHeight, textContent);
            else
                fWidth = CalcWidth(3.0f * lineHeight, textContent);
            // End caps are scaled to the message height while keeping their aspect ratio; a 20x64
            // texture at height 64 gives a width of 20.
            leftWidth = fHeight / texLeft.height * texLeft.width;
            rightWidth = fHeight / texRight.height * texRight.width;
            textWidth = leftWidth + rightWidth + fWidth;
            // The block is as wide as the message or the button row, whichever is wider; two
            // answers need (128 + 10) × 2 = 276.
            totalWidth = Mathf.Max(textWidth, (btWidth + gapH) * answersContent.Length);
            // Buttons add a gap of 5 and a row of 32 below the message.
            totalHeight = answersContent.Length == 0 ? fHeight : fHeight + gapV + btHeight;
            // vPosition is the anchor point; each case shifts the block so that point lands on the
            // named corner, edge or center, e.g. MIDDLECENTER subtracts half of each size.
            switch (anchor) {
                case EPopupAnchor.ANCHOR_TOPLEFT:
                    posX = vPosition.x;
                    posY = vPosition.y;
                    break;
                case EPopupAnchor.ANCHOR_TOPCENTER:
                    posX = vPosition.x - totalWidth / 2.0f;
                    posY = vPosition.y;
                    break;
                case EPopupAnchor.ANCHOR_TOPRIGHT:
                    posX = vPosition.x - totalWidth;
                    posY = vPosition.y;
                    break;
                case EPopupAnchor.ANCHOR_MIDDLELEFT:
                    posX = vPosition.x;
                    posY = vPosition.y - totalHeight / 2.0f;
                    break;
                case EPopupAnchor.ANCHOR_MIDDLECENTER:
                    posX = vPosition.x - totalWidth / 2.0f;
                    posY = vPosition.y - totalHeight / 2.0f;
                    break;
                case EPopupAnchor.ANCHOR_MIDDLERIGHT:
                    posX = vPosition.x - totalWidth;
                    posY = vPosition.y - totalHeight / 2.0f;
                    break;
                case EPopupAnchor.ANCHOR_BOTTOMLEFT:
                    posX = vPosition.x;
                    posY = vPosition.y - totalHeight;
                    break;
                case EPopupAnchor.ANCHOR_BOTTOMCENTER:
                    posX = vPosition.x - totalWidth / 2.0f;
                    posY = vPosition.y - totalHeight;
                    break;
                case EPopupAnchor.ANCHOR_BOTTOMRIGHT:
                    posX = vPosition.x - totalWidth;
                    posY = vPosition.y - totalHeight;
                    break;
            }
        }
        // The styles are the manager's shared instances, so their text color is set to this
        // popup's alpha on every draw before use.
        Color fadeColor = new Color(1.0f, 1.0f, 1.0f, fAlpha);
        GUI.color = fadeColor;
        myStyle.normal.textColor = fadeColor;
        myBTStyle.normal.textColor = fadeColor;
        // The outer group fixes the block's origin; the inner groups below are placed relative to
        // it.
        GUI.BeginGroup(new Rect(posX, posY, totalWidth, totalHeight));
        // Message
        GUI.BeginGroup(new Rect((totalWidth - textWidth) / 2.0f, 0.0f, textWidth, totalHeight));
        GUI.DrawTexture(new Rect(0.0f, 0.0f, leftWidth, fHeight), texLeft);
        GUI.Label(new Rect(leftWidth, 0.0f, fWidth, fHeight), textContent, myStyle);
        GUI.DrawTexture(new Rect(leftWidth + fWidth, 0.0f, rightWidth, fHeight), texRight);
        GUI.EndGroup();
        // Answers
        if (answersContent.Length > 0) {
            // Two answers give 128 × 2 + 10 = 266, which is centered in a block of 276 at x = 5.
            float fButtonsWidth = btWidth * answersContent.Length + gapH * (answersContent.Length - 1);
            GUI.BeginGroup(new Rect(totalWidth / 2.0f - fButtonsWidth / 2.0f, fHeight + gapV, fButtonsWidth, btHeight));
            for (int i = 0; i < answersContent.Length; i++) {
                // The callback receives the button's index in strAnswer, and bWait lets only the
                // first click on any button reach it.
                if (GUI.Button(new Rect((btWidth + gapH) * i, 0.0f, btWidth, btHeight), answersContent[i], myBTStyle) && !bWait) {
                    mCallBack(m_strName, i);
                    bWait = true;
                }
            }
            GUI.EndGroup();
        }
        GUI.EndGroup();
        // Restores an opaque GUI color so that GUI drawn afterwards is not faded.
        GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Singleton<GUIManager>.Instance.EndGUI();
    }
    #endregion
    // Narrowest width keeping the text at the given height
    private float CalcWidth(float fHeight, GUIContent content) {
        // With bounds 100 and 475 and 5 steps, the step is 75, so the widths tried are 475, 400,
        // 325, 250, 175 and 100.
        float fStep = (widthMax - widthMin) / iStepWidth;
        float fBest = widthMax;
        for (float fTry = widthMax; fTry >= widthMin; fTry -= fStep) {
            // Returns the last width that kept the target height; if the text still fits at 325
            // but wraps at 250, 325 is returned.
            if (myStyle.CalcHeight(content, fTry) != fHeight)
                return fBest;
            fBest = fTry;
        }
        // Every tried width kept the height, so the minimum width is used.
        return widthMin;
    }
    #endregion
}
