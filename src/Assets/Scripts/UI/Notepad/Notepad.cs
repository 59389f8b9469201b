/*
 * Draws a three-tab notepad for clues, notes and characters with Unity's immediate-mode GUI,
 * reading entries from an XML document and keeping each entry's state as an integer in the
 * SaveManager. OnGUI runs whatever currentGUIMethod holds: null draws nothing, and ShowNotepad
 * draws the panel, the active tab and the tab toggles. Each tab pairs a list of unlocked entries
 * with a detail view of the selected one. Changing the selection loads pictures and marks the
 * previous entry read. Static Unlock methods move entries from unknown to new and raise per-tab
 * counters, while clue analysis steps a clue's value up to CLUE_ANALYSED_VALUE.
 */
using System.Xml;
using UnityEngine;

public class Notepad : MonoBehaviour
{    
    /// <summary>
    /// A saved value above zero under this key means the notepad has been activated; Awake then
    /// starts in ShowButton instead of drawing nothing.
    /// </summary>
    public static string SAVED_KEY = "NOTEPAD";
    /// <summary>
    /// Each of these three tab keys holds a count of entries in that tab that are new (state 1),
    /// raised by UnlockObject and lowered by ObjectShown.
    /// </summary>
    private static string NEW_CLUE_SAVED_KEY = "TAB_CLUE";
    private static string NEW_CHARACTER_SAVED_KEY = "TAB_CHARAC";
    private static string NEW_NOTE_SAVED_KEY= "TAB_NOTES";
    /// <summary>
    /// Clue states 3 to 102 are analysis progress, so the progress bar covers 100 steps; any value
    /// above 102 means analysed.
    /// </summary>
    private static int CLUE_ANALYSED_VALUE = 102;
    /// <summary>
    /// Null until the notepad is activated, so OnGUI skips all drawing, including InitStyles;
    /// ShowButton and ShowNotepad are the other values it takes.
    /// </summary>
    GUIMethod currentGUIMethod;
    delegate void GUIMethod();
    delegate void GUITabMethod(int width, int height);
    /// <summary>
    /// The order here fixes tab indices: 0 clues, 1 notes, 2 characters, matching
    /// m_toolbarGUIMethod as filled in Awake.
    /// </summary>
    private static string[] m_toolbarStringsKeys = new string[] { NEW_CLUE_SAVED_KEY, NEW_NOTE_SAVED_KEY, NEW_CHARACTER_SAVED_KEY };

    private static int BUTTON_HEIGHT = 40;
    private GUIContent[] m_toolbarStrings = new GUIContent[3]; 
    private GUIStyle[] m_toolbarStyles = new GUIStyle[3];
    private GUIMethod[] m_toolbarGUIMethod = new GUIMethod[3];
    private GUIStyle m_largeButtonFont;
    /// <summary>
    /// Static, so the static Unlock methods can flag it; when true, ShowNotepad rebuilds the
    /// toolbar styles from the per-tab counters.
    /// </summary>
    private static bool ms_dirtyData = true;
    protected GUIStyle m_invisibleStyle;
    /// <summary>
    /// Shared by both scroll views in ShowLeftTab, so the button column follows the scrollbar
    /// column, and reset to zero on every tab change.
    /// </summary>
    Vector2 leftTabScrollPosition = Vector2.zero;   
    XmlDocument m_xmlDoc;
    public GUIStyle[] buttonStyle;
    public GUIStyle[] withNewButtonStyle;
    public Rect[] buttonSizes;    
    public Texture back;
    public Rect backRect;
    public Texture[] backBorder;
    public Rect[] backBorderRect;
    public Rect contentRect;


    public Rect leftContentRect;
    public float leftContentScrollWidth;
    public float leftContentGap;

    public Rect rightContentRect;    
    public GUIStyle buttonListUnread;
    public GUIStyle buttonListRead;
    public GUIStyle buttonListAnalysed;
    public GUIStyle buttonListUnreadSelected;
    public GUIStyle buttonListReadSelected;
    public GUIStyle buttonListAnalysedSelected;    
    public GUIStyle verticalScrollBar;
    public GUIStyle verticalScrollBarThumb;
    public Texture analysed;
    public Texture analyseResult;
    public Texture tabNew;
    public Texture compareTo;
    public Rect analyseButtonRect;
    public GUIStyle analyseButtonStyle;
    public Rect rightTitleRect;
    public Rect rightSubtitleRect;
    public Rect rightSubtitle2Rect;
    public Rect rightPictoRect;
    public Rect rightDescRect;
    public Rect verticalDashesRect;
    public Rect horizontalDashesRect;

    Rect dashesRect;
    public Rect rightAnalyseResultRect;
    public Rect rightAnalyseTextureRect;
    public Rect rightAnalyseCompareRect;
    public Rect rightComparePicto1Rect;
    public Rect rightComparePicto2Rect;
    public Rect rightCompareToRect;    
    Rect m_rightAnalyseTextureRect;
    Rect m_rightComparePicto1Rect;
    Rect m_rightComparePicto2Rect;
    public GUIStyle rightTitleStyle;
    public GUIStyle rightSubtitleStyle;
    public GUIStyle rightDescStyle;
    /// <summary>
    /// Index of the active tab, 0 to 2, used to pick both the tab method and the counter key passed
    /// to ObjectShown.
    /// </summary>
    int m_notepadTabInt;
    Rect m_rightPictoRect;
    Rect m_rightDescRectFL;
    Rect m_rightDescRectOL;
    Texture m_comparePicto;
    public Texture2D verticalDash;
    public Texture2D horizontalDash;
    public string dotText;
    public int dotTextRepeat;
    public GUIStyle dotStyle;
    public Rect dot1Rect;
    public Rect dot2Rect;
    public int chiselXOffset;
    public int chiselYOffset;
    public Texture chisel;
    /// <summary>
    /// Reset at the start of every OnGUI call and set by the tab methods during that call, so a dot
    /// is only drawn on frames whose content asks for it.
    /// </summary>
    bool mb_drawDot1;
    bool mb_drawDot2;

    XmlNode _selectedNode;
    private XmlNode selectedNode
    {
        get { return _selectedNode; }
        // Swapping the selection unloads the pictures loaded for the previous node, then loads the
        // new ones and rescales the layout rects; setting null only unloads.
        set 
        {
            if(m_contentPicto != null)
            {
                if (m_comparePicto != null)
                {
                    Resources.UnloadAsset(m_comparePicto);
                    m_comparePicto = null;
                }

                if (m_contentPicto != null)
                {
                    Resources.UnloadAsset(m_contentPicto);
                    m_contentPicto = null;
                }
            }
            _selectedNode = value;
            if(value != null)
            {
                XmlAttribute pictoAtt = value.Attributes["picto"];
                XmlAttribute comparePictoAtt = value.Attributes["pictoCompare"];
                if (pictoAtt != null)
                {
                    // A picto attribute value is appended to the carousel path with the Car_
                    // prefix; without one, the empty-note texture is used, and either way the
                    // width is scaled by RY over RX.
                    m_contentPicto = (Texture)Resources.Load("Common/Standard/Carousel/Car_" + pictoAtt.InnerText);
                    m_rightPictoRect = new Rect(this.rightPictoRect);
                    m_rightPictoRect.width = this.rightPictoRect.width * Singleton<GUIManager>.Instance.RY / Singleton<GUIManager>.Instance.RX;
                }
                else
                {
                    m_contentPicto = (Texture)Resources.Load("Common/Standard/UI/INote/Note_Empty");
                    m_rightPictoRect = new Rect(this.rightPictoRect);
                    m_rightPictoRect.width = this.rightPictoRect.width * Singleton<GUIManager>.Instance.RY / Singleton<GUIManager>.Instance.RX;
                }
                if (comparePictoAtt != null)
                {
                    m_comparePicto = (Texture)Resources.Load("Common/Standard/Carousel/Car_" + comparePictoAtt.InnerText);
                }
                else
                {
                    m_comparePicto = (Texture)Resources.Load("Common/Standard/UI/INote/Note_Empty");
                }
                // The analyse texture and both compare pictures get their heights scaled the other
                // way, by RX over RY, so width and height stay in the same proportion.
                m_rightAnalyseTextureRect = new Rect(this.rightAnalyseTextureRect);
                m_rightAnalyseTextureRect.height = this.rightAnalyseTextureRect.height * Singleton<GUIManager>.Instance.RX / Singleton<GUIManager>.Instance.RY;
                m_rightComparePicto1Rect = new Rect(this.rightComparePicto1Rect);
                m_rightComparePicto1Rect.height = this.rightComparePicto1Rect.height * Singleton<GUIManager>.Instance.RX / Singleton<GUIManager>.Instance.RY;

                m_rightComparePicto2Rect = new Rect(this.rightComparePicto2Rect);
                m_rightComparePicto2Rect.height = this.rightComparePicto2Rect.height * Singleton<GUIManager>.Instance.RX / Singleton<GUIManager>.Instance.RY;

                // The arrow between the two compare pictures takes the gap from picture 1's right
                // edge to picture 2's left edge times 1.3, kept at zero or below, and its height
                // keeps the aspect ratio read here. With picture 1 at x 0 and width 100 and
                // picture 2 at x 150, the width is -50 × 1.3 = -65.
                float ar = this.rightCompareToRect.width / this.rightCompareToRect.height;
                rightCompareToRect.width = m_rightComparePicto1Rect.x + m_rightComparePicto1Rect.width - m_rightComparePicto2Rect.x;
                rightCompareToRect.width *= 1.3f;
                if (rightCompareToRect.width > 0)
                {
                    rightCompareToRect.width = 0;
                }
                rightCompareToRect.height = rightCompareToRect.width / ar;

                // Offsets centre the arrow on the midpoint between the two pictures, horizontally
                // from picture 1 and vertically from picture 2.
                rightCompareToRect.x = m_rightComparePicto1Rect.x - rightCompareToRect.width * 0.5f + (m_rightComparePicto2Rect.x + m_rightComparePicto2Rect.width - m_rightComparePicto1Rect.x) * .5f;
                rightCompareToRect.y = m_rightComparePicto2Rect.y - rightCompareToRect.height * 0.5f + (m_rightComparePicto1Rect.y + m_rightComparePicto1Rect.height - m_rightComparePicto2Rect.y) * .5f;

                // The analyse button style's fixed width is rescaled on every selection, since the
                // style is a shared field.
                analyseButtonStyle.fixedWidth = analyseButtonRect.width * Singleton<GUIManager>.Instance.RY / Singleton<GUIManager>.Instance.RX;
            }            
        } 
    }

    Texture m_contentPicto;
    private float m_lastTime;

    // Use this for initialization
    void Awake ()
    {        
        // Tab labels are looked up from the Notepad text dictionary, and each carries the tabNew
        // image.
        TextManager trans = Singleton<TextManager>.Instance;
        for (int i = 0; i < m_toolbarStrings.Length; ++i )
        {
            m_toolbarStrings[i] = new GUIContent();
            m_toolbarStrings[i].text = trans.GetText(m_toolbarStringsKeys[i], "Notepad", "Common");
            m_toolbarStrings[i].image = tabNew;
        }        
        m_toolbarGUIMethod[0] = this.ShowClue;
        m_toolbarGUIMethod[1] = this.ShowNotes;
        m_toolbarGUIMethod[2] = this.ShowCharacters;
        // Without a saved activation the method stays null, so nothing is drawn until
        // ActivateNotepad or OpenNotepad runs.
        bool showButton = Singleton<SaveManager>.Instance.GetSavedData(SAVED_KEY) > 0;
        
        m_xmlDoc = Singleton<ResManager>.Instance.GetXML("Notepad");
        if (showButton)
        {
            this.currentGUIMethod = ShowButton;
        }        
    }    

    public void InitStyles()
    {        
        // Runs only once, on the first OnGUI call that has a method to draw, because GUI.skin is
        // read here and Unity only allows that inside OnGUI.
        if (this.m_invisibleStyle != null)
        {
            return;
        }

        m_invisibleStyle = new GUIStyle();
       
        // Splits the description rect into a first-line rect twice the font size high, matching
        // the emphasis size in ShowTextWithEmphasis, and the rest below. A rect at y 100, height
        // 300 with font size 20 gives y 100 height 40 and y 140 height 260.
        m_rightDescRectFL = new Rect(rightDescRect);
        m_rightDescRectOL = new Rect(rightDescRect);
        m_rightDescRectFL.height = rightDescStyle.fontSize * 2;
        m_rightDescRectOL.y +=  m_rightDescRectFL.height;
        m_rightDescRectOL.height -= m_rightDescRectFL.height;
        

        m_largeButtonFont = new GUIStyle(GUI.skin.button);
        m_largeButtonFont.fontSize = 26;

        // The dash texture covers one rect starting at the vertical dashes' corner, as wide as
        // both widths and as tall as both heights together.
        dashesRect = new Rect(
            verticalDashesRect.x,
            verticalDashesRect.y,
            horizontalDashesRect.width + verticalDashesRect.width,
            verticalDashesRect.height + horizontalDashesRect.height);
    }

    public void ActivateNotepad()
    {
        // Saves the activation flag, so the next Awake also starts in ShowButton.
        Singleton<SaveManager>.Instance.SaveData(SAVED_KEY, 1, true);
        this.currentGUIMethod = ShowButton;
    }
	
	void Start () 
    {		
	}

    void Update()
    {        
    }

    public void OnGUI()
    {
        mb_drawDot1 = false;
        mb_drawDot2 = false;
        // The scrollbar skin is set on every call, before any scroll view is drawn.
        GUI.skin.verticalScrollbarThumb = verticalScrollBarThumb;
        GUI.skin.verticalScrollbar = verticalScrollBar;
        if (this.currentGUIMethod != null)
        {
            InitStyles();           
            Singleton<GUIManager>.Instance.BeginGUI();
            // The dots are drawn after the content, using the flags the content set during this
            // same call.
            this.currentGUIMethod();
            if(mb_drawDot1)
             DrawDot(dot1Rect);
            if (mb_drawDot2)
             DrawDot(dot2Rect);
            Singleton<GUIManager>.Instance.EndGUI();
        }
    }

    void ShowButton()
    {
    }

    /// <summary>
    /// Turns on rich text and stretching, and gives the normal and on states the same text colour.
    /// </summary>
    void configureStyle(GUIStyle style, Color color)
    {
        style.richText = true;
        style.stretchWidth = true;
        style.normal.textColor = color;
        style.onNormal.textColor = color;
    }

    void ShowNotepad()
    {
        mb_drawDot1 = true;
        // Styles are rebuilt only while the flag is set: the tab turns to its with-new style while
        // its counter is above zero.
        if (ms_dirtyData)
        {            
            for (int i = 0; i < m_toolbarStrings.Length; ++i)
            {
                if (HasNewObjectInTab(m_toolbarStringsKeys[i]))
                {
                    m_toolbarStyles[i] = withNewButtonStyle[i];
                }
                else
                {
                    m_toolbarStyles[i] = buttonStyle[i];
                }
            }            
        }
        for(int i = 0, len = backBorder.Length; i < len; ++i)
        {
            GUI.DrawTexture(backBorderRect[i], backBorder[i]);
        }
        GUI.DrawTexture(backRect, back);
        
        // The tab content is drawn before the toggles, so the toggles draw on top of it.
        m_toolbarGUIMethod[m_notepadTabInt].Invoke();                                                

        int tabInt = m_notepadTabInt;
        // GUI.Toggle returns true for the toggle that is on, or for one just clicked; the last
        // true one wins. The index is then compared with the value saved before the loop.
        for (int i = 0; i < 3; ++i)
        {
            if(GUI.Toggle(buttonSizes[i], m_notepadTabInt == i, m_toolbarStrings[i], m_toolbarStyles[i]))
            {
                m_notepadTabInt = i;               
            }
        }        
        
        // The flag is false again on any frame without a tab change, so the styles are rebuilt
        // only once after each change.
        ms_dirtyData = tabInt != m_notepadTabInt;
        if (ms_dirtyData)
        {
            leftTabScrollPosition = Vector2.zero;
            if(selectedNode != null)
            {
                // The entry that was selected is marked read under the old tab's counter, then
                // cleared, so the new tab selects its own first entry.
                ObjectShown(SavedKey(selectedNode), m_toolbarStringsKeys[tabInt]);
            }
            selectedNode = null;            
        }
    }

    void ShowTab(GUITabMethod leftGroupMethod, GUITabMethod rightGroupMethod)
    {
        // The nested groups make each side's drawing relative to its own rect; the sizes passed on
        // are floored to whole pixels.
        GUI.BeginGroup(contentRect);
        GUI.BeginGroup(leftContentRect);

        leftGroupMethod(
            Mathf.FloorToInt(leftContentRect.width),
            Mathf.FloorToInt(leftContentRect.height));

        GUI.EndGroup();

        GUI.BeginGroup(rightContentRect);
        rightGroupMethod(
            Mathf.FloorToInt(rightContentRect.width),
            Mathf.FloorToInt(rightContentRect.height));
        GUI.EndGroup();

        GUI.EndGroup();
    }              

    void ShowLeftTabScrollView(bool showContent, bool showScrollBar, float buttonWidth, XmlNodeList content, string dictionnary, string basestr)
    {              
        int totalRecord = content.Count;

        GUILayout.BeginVertical();

        GUIContent buttonText = new GUIContent(string.Empty);
        // Goes from the last XML element to the first, so later entries are listed at the top.
        for (int i = totalRecord - 1; i >= 0; --i)
        {
            XmlNode aNode = content[i];
            XmlAttribute savedKeyAtt = aNode.Attributes["savedKey"];           
            // Entries without a savedKey are always listed; others only once their saved value is
            // above zero.
            if (savedKeyAtt == null ||
                Singleton<SaveManager>.Instance.GetSavedData(savedKeyAtt.InnerText) > 0)
            {
                // With nothing selected, the first listed entry becomes the selection, which runs
                // the selectedNode setter and loads its pictures.
                if(selectedNode == null)
                {
                    selectedNode = aNode;
                }

                bool selected = selectedNode == aNode;
                string text = showContent ? 
                    Singleton<TextManager>.Instance.GetText(aNode.Attributes["name"].InnerText, dictionnary, basestr) :
                    string.Empty;

                string savedKey = SavedKey(aNode);

                // Style priority is analysed, then new, then read, each with a selected variant.
                GUIStyle currentStyle = selected ? this.buttonListReadSelected : this.buttonListRead;
                if (IsClueAnalysed(savedKey))
                {
                    currentStyle = selected ? this.buttonListAnalysedSelected : this.buttonListAnalysed;

                }
                else if (IsNewObject(savedKey))
                {
                    currentStyle = selected ? buttonListUnreadSelected : buttonListUnread;                    
                }

                if (showContent)
                {
                    // Only the Layout pass shortens the label: a selected name over 15 characters
                    // becomes 13 plus "...", an unselected one over 20 becomes 18 plus "...". A
                    // 25-character unselected name thus becomes 21.
                    if (Event.current.type == EventType.Layout)
                    {
                        if (text.Length > (selected ? 15 : 20))
                        {
                            text = text.Substring(0, selected ? 13 : 18) + "...";
                        }
                    }
                }
                else
                {
                    // Invisible rows copy the font and size of the style they replace, so their
                    // heights match the visible list.
                    m_invisibleStyle.font = currentStyle.font;
                    m_invisibleStyle.fontSize = currentStyle.fontSize;
                    currentStyle = m_invisibleStyle;
                }

                buttonText.text = text;
                buttonText.image = analysed;                
                // A click only counts with visible content and on a different entry; the old entry
                // is marked read under the current tab before the selection moves.
                if (GUILayout.Button(
                    buttonText,
                    currentStyle, GUILayout.Width(buttonWidth)) && showContent && selectedNode != aNode)
                {
                    if(selectedNode != null)
                    {
                        ObjectShown(SavedKey(selectedNode), m_toolbarStringsKeys[m_notepadTabInt]);
                    }
                    selectedNode = aNode;
                }
            }                
        }

        GUILayout.EndVertical();
    }

    void ShowLeftTab(int width, int height, string rootNodeName, string elementNodeName)
    {        
        XmlNode root = m_xmlDoc.DocumentElement;
        // The XPath names select the tab's container and its entries, and the container must carry
        // base and dictionnary attributes, read here without a null check.
        XmlNode parentNode = root.SelectSingleNode(rootNodeName);

        XmlNodeList content = parentNode.SelectNodes(elementNodeName);
        string basestr = parentNode.Attributes["base"].InnerText;
        string dictionnary = parentNode.Attributes["dictionnary"].InnerText;        

        GUILayout.BeginHorizontal();

        // The button column gets the width left after the scrollbar column and the gap.
        float buttonWidth = width - leftContentScrollWidth - leftContentGap;

        // Only this scroll view's position is stored; the second view below discards its return
        // value, so it only follows this one.
        leftTabScrollPosition = GUILayout.BeginScrollView(
            leftTabScrollPosition,
            GUILayout.Width(leftContentScrollWidth),
            GUILayout.Height(height));

        // The list is drawn twice per frame, once per scroll view, so a click on either column
        // changes the selection.
        ShowLeftTabScrollView(true, true, 0.0f, content, dictionnary, basestr);

        GUILayout.EndScrollView();

        GUILayout.Space(leftContentGap);

        GUILayout.BeginScrollView(            
            leftTabScrollPosition,                
            GUIStyle.none,
            GUIStyle.none,
            GUILayout.Width(buttonWidth),
            GUILayout.Height(height));
        ShowLeftTabScrollView(true, true, buttonWidth, content, dictionnary, basestr);
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();
    }

    void ShowTextWithEmphasis(string text, Rect emphasisRect, Rect contentRect, GUIStyle contentStyle)
    {
        // Searches for a separator: a colon at index 30 or less, then a comma at 30 or less, then
        // a space at or after index 10 up to 30, then the first space anywhere; none found gives
        // 0. For "Knife: found in kitchen" the colon at 5 puts "Knife:" in white at twice the font
        // size and the rest in the second rect.
        int separatorIndex = text.IndexOf(':');
        if (separatorIndex < 0 || separatorIndex > 30)
            separatorIndex = text.IndexOf(',');
        if (separatorIndex < 0 || separatorIndex > 30)
            separatorIndex = text.IndexOf(' ', Mathf.Min(10, text.Length));
        if (separatorIndex < 0 || separatorIndex > 30)
            separatorIndex = text.IndexOf(' ');
        if (separatorIndex < 0)
            separatorIndex = 0;

        GUI.Label(emphasisRect,""+
            "<size="+(rightDescStyle.fontSize*2)+">"+
            "<color=#ffffffff>" +
            text.Substring(0, separatorIndex + 1) +
            "</color>" +
            "</size>", contentStyle);
        GUI.Label(contentRect, text.Substring(separatorIndex + 1), contentStyle);
    }

    void ShowRightTabTitle(string title)
    {        
        string subtitle = string.Empty;

        if (m_contentPicto != null)
        {
            GUI.DrawTexture(m_rightPictoRect, m_contentPicto);            
        }

        // The words are split in two: the first half, rounded up, becomes the title and the rest
        // the subtitle. "The Old Kitchen Knife" gives "The Old" and "Kitchen Knife"; three words
        // give two and one.
        string[] titles = title.Split(new char[]{' '});
        int nbTitles = titles.Length;
        if(nbTitles > 0)
        {
            title = string.Empty;
            int titleIndex = Mathf.CeilToInt(nbTitles * 0.5f);
            for(int i = 0; i < titleIndex; ++i)
            {
                if (i > 0)
                    title += " ";
                title += titles[i];
            }
            for (int i = titleIndex; i < nbTitles; ++i)
            {
                if (i > titleIndex)
                    subtitle += " ";
                subtitle += titles[i];
            }
        }
        GUI.Label(rightTitleRect, title, rightTitleStyle);

        // A one-word title leaves the subtitle empty, so no subtitle label is drawn.
        if(subtitle.Length > 0)
            GUI.Label(rightSubtitleRect, subtitle, rightSubtitleStyle);
    }

    void ShowDashes()
    {
        GUI.DrawTexture(dashesRect, verticalDash);
    }

    void showRightTabTextArea(int width, int height, string rootNodeName, string catSavedKey)
    {
        this.ShowDashes();
        // The dashes are drawn even with nothing selected; the title comes from the node's name
        // attribute and the description key from its inner text.
        if (selectedNode != null)
        {
            XmlNode root = m_xmlDoc.DocumentElement;
            XmlNode parentNode = root.SelectSingleNode(rootNodeName);

            string basestr = parentNode.Attributes["base"].InnerText;
            string dictionnary = parentNode.Attributes["dictionnary"].InnerText;

            TextManager textMan = Singleton<TextManager>.Instance;

            string title = textMan.GetText(selectedNode.Attributes["name"].InnerText, dictionnary, basestr);
            string desc = textMan.GetText(selectedNode.InnerText, dictionnary, basestr);
            this.ShowRightTabTitle(title);
            this.ShowTextWithEmphasis(desc, m_rightDescRectFL, m_rightDescRectOL, rightDescStyle);                                  
        }
    }

    void ShowCharacters()
    {
        this.ShowTab(this.ShowCharacterLeftPart, this.ShowCharacterRightPart);
    }

    void ShowCharacterLeftPart(int width, int height)
    {
        this.ShowLeftTab(width, height, "descendant::characters" ,"descendant::character");
    }

    void ShowCharacterRightPart(int width, int height)
    {    
        this.showRightTabTextArea(width,height, "descendant::characters", NEW_CHARACTER_SAVED_KEY);
    }

    void ShowNotes()
    {
        this.ShowTab(this.ShowNotesLeftPart, this.ShowNotesRightPart);
    }
    void ShowNotesLeftPart(int width, int height)
    {
        this.ShowLeftTab(width, height, "descendant::notes", "descendant::note");        
    }

    void ShowNotesRightPart(int width, int height)
    {
        this.showRightTabTextArea(width,height, "descendant::notes", NEW_NOTE_SAVED_KEY);
    }

    void ShowClue()
    {
        this.ShowTab(this.ShowClueLeftPart, this.ShowClueRightPart);
    }

    void ShowClueLeftPart(int width, int height)
    {
        this.ShowLeftTab(width, height, "descendant::clues", "descendant::clue");
    }

    void ShowClueRightPart(int width, int height)
    {
        // With no selection nothing is drawn, not even the dashes.
        if (selectedNode == null)
        {
            return;
        }
        XmlNode root = m_xmlDoc.DocumentElement;
        XmlNode parentNode = root.SelectSingleNode("descendant::clues");
        string basestr = parentNode.Attributes["base"].InnerText;
        string dictionnary = parentNode.Attributes["dictionnary"].InnerText;

        TextManager textMan = Singleton<TextManager>.Instance;

        string title = textMan.GetText(selectedNode.Attributes["name"].InnerText, dictionnary, basestr);
        string desc = textMan.GetText(selectedNode.InnerText, dictionnary, basestr);
        string savedKey = SavedKey(selectedNode);

        this.ShowRightTabTitle(title);
        GUI.Label(rightSubtitle2Rect, desc, rightSubtitleStyle);

        SaveManager saveMan = Singleton<SaveManager>.Instance;
        int savedData = saveMan.GetSavedData(savedKey);
                
        // Values 0 to 2 show the analyse button, 3 to 102 show progress, and above 102 show the
        // result.
        if(savedData <= 2)
        {            
            // The action area is the lower half of the tab; with height 301 it starts at 150 and
            // the bar uses 151.
            ShowAnalyseButton(0, height/ 2, width, height / 2);
        }
        else if(savedData <= CLUE_ANALYSED_VALUE)
        {            
            // The fraction is (value - 2) / 100, so 3 gives 0.01 and 102 gives 1.
            ShowProgressBar(0, height / 2, width, height - height / 2, Mathf.Clamp01((savedData - 2) * 0.01f));
            // At most one step per 0.02 seconds of Time.time, so the 100 steps take two seconds or
            // more.
            if (Time.time - m_lastTime > 0.02f)
            {
                saveMan.SaveData(savedKey, ++savedData, false);                
                m_lastTime = Time.time;
                // Once the value passes 102, the notes listed in notesToUnlock, separated by
                // commas, are unlocked. Without that attribute the value is saved again with the
                // third argument true.
                if (savedData > CLUE_ANALYSED_VALUE)
                {
                    XmlAttribute notesToUnlockAtt = selectedNode.Attributes["notesToUnlock"];
                    if(notesToUnlockAtt != null)
                    {
                        string[] notesToUnlock = notesToUnlockAtt.InnerText.Split(new char[] { ',' });
                        foreach (string noteToUnlock in notesToUnlock)
                        {
                            UnlockNote(noteToUnlock);
                        }
                    }
                    else
                    {
                        saveMan.SaveData(savedKey, savedData, true);
                    }

                    // Only a Level component on the same GameObject, with a current Stage, is told
                    // the clue was analysed.
                    Level level = this.gameObject.GetComponent<Level>();
                    if(level != null)
                    {
                        Stage stage = level.GetStage();
                        if(stage != null)
                        {
                            stage.ClueAnalysed(savedKey);
                        }
                    }
                }
            }
        }
        else
        {
            // The analysed text key comes from the node's analysed attribute, read without a null
            // check.
            string clueAnalysed = Singleton<TextManager>.Instance.GetText(selectedNode.Attributes["analysed"].InnerText, dictionnary, basestr);
            
            GUI.Label(rightAnalyseResultRect, clueAnalysed, rightDescStyle);
            
            GUI.DrawTexture(m_rightAnalyseTextureRect, analyseResult);

            XmlAttribute comparisonAtt = selectedNode.Attributes["comparison"];
            
            if (comparisonAtt != null)
            {
                // The second dot shows only when the clue has a comparison, which also draws both
                // pictures and the arrow between them.
                mb_drawDot2 = true;

                string compare = Singleton<TextManager>.Instance.GetText(comparisonAtt.InnerText, dictionnary, basestr);
                GUI.Label(rightAnalyseCompareRect, compare, rightDescStyle);
                GUI.DrawTexture(m_rightComparePicto1Rect, m_contentPicto);
                GUI.DrawTexture(this.rightCompareToRect, compareTo);
                GUI.DrawTexture(m_rightComparePicto2Rect, m_comparePicto);
            }
        }        
    }

    void DrawDot(Rect rect)
    {
        // The dot text appears dotTextRepeat + 1 times, because the loop appends to a first copy.
        string text = dotText;
        for (int i = 0; i < dotTextRepeat; ++i)
        {
            text += dotText;
        }   
        GUI.Label(rect, text, dotStyle);
        // The chisel is placed against the rect's right edge, chiselXOffset in from it, and
        // vertically centred then raised by chiselYOffset.
        GUI.DrawTexture(new Rect(
            rect.x + rect.width - chiselXOffset - chisel.width,
            rect.y+rect.height*0.5f-chisel.height*0.5f-chiselYOffset,
            chisel.width,
            chisel.height), chisel);
    }

    void ShowAnalyseButton(int x, int y, int width, int height)
    {        
        this.ShowDashes();
        // Clicking marks the clue read and sets its value to 3, starting the progress path on the
        // next draw.
        if (GUI.Button(this.analyseButtonRect, Singleton<TextManager>.Instance.GetText("ANALYSE", "Notepad", "Common"), this.analyseButtonStyle))
        {
            string savedKey = SavedKey(selectedNode);            
            ObjectShown(savedKey, m_toolbarStringsKeys[m_notepadTabInt]);
            Singleton<SaveManager>.Instance.SaveData(savedKey, 3, false);
        }
    }

    void ShowProgressBar(int x, int y, int width, int height, float percent)
    {
        // The bar is 20 high and a third of the width, centred in the area; black strips 10 wide
        // on the sides and 4 high above and below frame it.
        int barHeight = BUTTON_HEIGHT / 2;
        int barWidth = width / 3;
        int barX = (width - barWidth) / 2;
        int barY = (height - barHeight) / 2;
        GUIManager.GUIDrawRect(new Rect(x + barX - 10, y + barY - 4, 10, barHeight + 8), Color.black);
        GUIManager.GUIDrawRect(new Rect(x + barX + barWidth, y + barY - 4, 10, barHeight + 8), Color.black);
        GUIManager.GUIDrawRect(new Rect(x + barX - 10, y + barY - 4, barWidth + 20, 4), Color.black);
        GUIManager.GUIDrawRect(new Rect(x + barX - 10, y + barY + barHeight, barWidth + 20, 4), Color.black);
        // A black rect covers the unfinished part from the right. With width 300 the bar is 100
        // wide at x 100; at 0.25 it covers the right 75, leaving 25 uncovered.
        float progressWidth = barWidth * (1 - percent);
        GUIManager.GUIDrawRect(new Rect(
            (x + barX + barWidth - progressWidth),
            y + barY,
            progressWidth, 
            barHeight), Color.black);
    }

    public void OpenNotepad(int tab = -1)
    {
        // Set so the tab styles are rebuilt on the next draw.
        ms_dirtyData = true;
        int tabInt = m_notepadTabInt;
        if (tab >= 0)
        {
            m_notepadTabInt = tab;
        }
        else
        {            
            // Without an explicit tab, the first tab with new entries is picked, since the loop
            // stops once tab is set; with none, the current tab stays.
            for (int i = 0; i < m_toolbarStringsKeys.Length && tab < 0; ++i)
            {
                if (HasNewObjectInTab(m_toolbarStringsKeys[i]))
                {
                    tab = i;
                }                
            }
            if (tab >= 0)
            {
                m_notepadTabInt = tab;
            }
        }        
        // a change of tab clears the selection, as the tab toggles do
        if (tabInt != m_notepadTabInt)
        {
            leftTabScrollPosition = Vector2.zero;
            if (selectedNode != null)
                ObjectShown(SavedKey(selectedNode), m_toolbarStringsKeys[tabInt]);
            selectedNode = null;
        }
        // Opening does not rebuild the selection itself; the next list draw selects the first
        // entry if the selection is empty.
        this.currentGUIMethod = this.ShowNotepad;        
    }

    public void CloseNotepad()
    {
        // Keeps the selection and tab, and flags the styles so the counters are read again on the
        // next open.
        ms_dirtyData = true;
        this.currentGUIMethod = this.ShowButton;
    }

    // The key an entry is saved under; an entry without one, always listed, has the empty key (never saved as new)
    static string SavedKey(XmlNode node)
    {
        // An entry without the attribute gets string.Empty as its key.
        XmlAttribute savedKeyAtt = node.Attributes["savedKey"];
        return savedKeyAtt != null ? savedKeyAtt.InnerText : string.Empty;
    }

    static void ObjectShown(string saveKey, string catKey)
    {
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        int isUnknown = saveMan.GetSavedData(saveKey);
        // Only a new entry (1) becomes read (2) and lowers its tab's counter; other states are
        // left as they are, so repeat calls change nothing.
        if (isUnknown == 1)
        {
            saveMan.SaveData(saveKey, 2, true);
            int nbObj = Singleton<SaveManager>.Instance.GetSavedData(catKey);
            Singleton<SaveManager>.Instance.SaveData(catKey, nbObj - 1, true);
        }
    }

    static void UnlockObject(string saveKey, string catKey)
    {
        // Flags the tab styles for the next ShowNotepad draw, even when the entry was already
        // unlocked.
        ms_dirtyData = true;
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        int isUnknown = saveMan.GetSavedData(saveKey);
        // Only an unknown entry (0) becomes new and raises the tab counter, so unlocking twice
        // counts once.
        if (isUnknown == 0)
        {
            saveMan.SaveData(saveKey, 1, true);
            int nbObj = Singleton<SaveManager>.Instance.GetSavedData(catKey);
            Singleton<SaveManager>.Instance.SaveData(catKey, nbObj + 1, true);
        }
    }

    public static void UnlockClue(string saveKey)
    {
        // Clue, character and note unlocks differ only in the tab counter they raise.
        UnlockObject(saveKey, NEW_CLUE_SAVED_KEY);
    }

    public static void UnlockCharacter(string saveKey)
    {
        UnlockObject(saveKey, NEW_CHARACTER_SAVED_KEY);
    }

    public static void UnlockNote(string saveKey)
    {
        UnlockObject(saveKey, NEW_NOTE_SAVED_KEY);
    }

    public static bool IsClueAnalysed(string saveKey)
    {
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        int isUnknown = saveMan.GetSavedData(saveKey);
        // True only once the value is above 102, after the last progress step in
        // ShowClueRightPart.
        return isUnknown > CLUE_ANALYSED_VALUE;
    }

    public static bool IsUnlockedObject(string saveKey)
    {
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        int isUnknown = saveMan.GetSavedData(saveKey);
        // Any nonzero state counts, including read, in-progress and analysed values.
        return isUnknown != 0;
    }

    public static bool IsNewObject(string saveKey)
    {
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        int isUnknown = saveMan.GetSavedData(saveKey);
        //0 = unknown, 1 = new, 2 = read
        return isUnknown == 1;
    }

    public static bool HasNewObjectInTab(string tabName)
    {        
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        // Reads the tab's counter of new entries, not the state of any one entry.
        return (saveMan.GetSavedData(tabName) > 0);        
    }

    public static bool HasNewObject()
    {                              
        int nbToolbars = m_toolbarStringsKeys.Length;
        SaveManager saveMan = Singleton<SaveManager>.Instance;
        bool hasNew = false;
        // Stops at the first tab whose counter is above zero.
        for(int i = 0; i < nbToolbars && !hasNew; ++i)
        {
            hasNew |= (saveMan.GetSavedData(m_toolbarStringsKeys[i]) > 0);
        }        
        return hasNew;
    }    
}
