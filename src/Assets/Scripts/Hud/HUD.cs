/*
 * Draws an immediate-mode overlay with corner buttons for the notepad, options and help. It moves
 * a four-state machine between an idle wait state and the notepad, options and help panels. Awake
 * builds the states and scales every rectangle and style from the screen width. OnGUI builds the
 * text-dependent data on its first call, because GUI.skin can only be read inside OnGUI. Entering
 * any of the three panel states pauses the Level and leaving it unpauses it, so every toggle goes
 * through ChangeState.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD : StateGraphMB {
	public GUIStyle btBlocNote;
	public GUIStyle btBlocNoteNew;
	public GUIStyle btOption;
	public GUIStyle btHelp;
	public Texture bkgOption;
	public GUIStyle btClose;
	public GUIStyle styleQuit;
	public GUIStyle styleContinue;
	public GUIStyle styleSound;
	public GUIStyle styleHelpNumber;
	public GUIStyle styleHelp;
	
	private GUIStyle styleText;
	
	private Rect mRectBlockBT;
	private Rect mRectOptionsBT;
	private Rect mRectHelpBT;
	
	private Rect mRectBkg;
	private Rect mRectCenter;
	private Rect mRectQuitBT;
	private Rect mRectContinueBT;
	private Rect mRectSoundBT;
	private Rect mRectCloseBT;
	private Rect mRectHelpTitleBT;
	private Rect mRectText;
	/// <summary>
	/// Four help rows, stacked under the title; DrawHelp draws one row per help entry, using the
	/// entry's position as the index.
	/// </summary>
	private Rect[] mRectHelpNumberBT;
	private Rect mRectBlackBkg;
	
	public GUIStyle styleTextTemp;
	
	private List<string> lstHelp;
	
	private StateMB SWait;
	private StateMB SNotepad;
	private StateMB SOptions;
	private StateMB SHelp;
	
	private bool m_bInitialize = false;
	
	private Notepad mNotepad;
	private Level mLevel;
	
	private string m_strQuit;
	private string m_strContinue;
	private string m_strSound;
	private string m_strHelp;
	
	private Texture mTexBlack;
	
	/// <summary>
	/// -1 means no help text is shown; DrawHelp toggles it and OnHelpEnd resets it.
	/// </summary>
	private int m_iCurrentHelp = -1;
	public bool showNotepad = true;
	
	public HUD() {
	}
	
	/// <summary>
	/// Replaces the list with the given entries; a non-empty list makes OnGUI show the help button.
	/// </summary>
	public void UpdateHelp( string[] aLoc ) {
		lstHelp = new List<string>();
		lstHelp.AddRange( aLoc );
	}
	
	protected override void OnStart() 
	{
		ChangeState(SWait);
	}
	
	public void ClearHelp() {
		lstHelp.Clear();
		// Setting the list to null hides the help button again.
		lstHelp = null;
	}
	
	/// <summary>
	/// Filler for state slots that have no work to do.
	/// </summary>
	void voidMethod() {
	}
	
	void Awake() 
	{
		// Slots are passed as begin, (unused here), end and GUI handlers; SNotepad gets no GUI
		// handler, so HUD draws no panel of its own while the notepad is open.
		SWait = new StateMB(this, "SWait", new StateMethod(voidMethod), new StateMethod(voidMethod), new StateMethod(voidMethod), new StateMethod(OnWaitGUI));
		SNotepad = new StateMB(this, "SNotepad", new StateMethod(OnNotepadBegin), new StateMethod(voidMethod), new StateMethod(OnNotepadEnd), null);
		SOptions = new StateMB(this, "SOptions", new StateMethod(OnOptionsBegin), new StateMethod(voidMethod), new StateMethod(OnDefaultEnd), new StateMethod(OnOptionsGUI));
		SHelp = new StateMB(this, "SHelp", new StateMethod(OnDefaultBegin), new StateMethod(voidMethod), new StateMethod(OnHelpEnd), new StateMethod(OnHelpGUI));
		
		// Height reuses the width ratio so the layout keeps its proportions; with screen width
		// 1920 and OriginalWidth 960 the ratio is 2 and an 81-pixel button becomes 162.
		float fWidthRatio = (float)Screen.width/(float)Singleton<GUIManager>.Instance.OriginalWidth;
		float fHeightRatio = fWidthRatio;
		
		mRectBlockBT = new Rect(0, 0, 81 * fWidthRatio, 81 * fHeightRatio);
		// The 10-pixel gap is not scaled, unlike the button sizes.
		mRectOptionsBT = new Rect(mRectBlockBT.width + 10, 0, 81 * fWidthRatio, 81 * fHeightRatio);
		mRectHelpBT = new Rect(mRectBlockBT.width + mRectOptionsBT.width + 10, 0, 81 * fWidthRatio, 90 * fHeightRatio);
		
		mRectCenter = new Rect(0, 0, 331 * fWidthRatio, 331 * fHeightRatio);
		mRectCenter.x = Screen.width / 2 - mRectCenter.width / 2;
		mRectCenter.y = Screen.height / 2 - mRectCenter.height / 2;
		mRectBkg = new Rect(0, 0, mRectCenter.width, mRectCenter.height);
		// Inside the panel group the three rows are 100, 50 and 181 units tall, which add up to
		// the panel's 331.
		mRectQuitBT = new Rect(0, 0, mRectCenter.width, 100 * fHeightRatio);
		mRectContinueBT = new Rect(0, mRectQuitBT.height, mRectCenter.width, 50 * fHeightRatio);
		mRectSoundBT = new Rect(0, mRectQuitBT.height + mRectContinueBT.height, mRectCenter.width, 181 * fHeightRatio);
		// The close button is centred on the panel's top-left corner, half outside it.
		mRectCloseBT = new Rect(0, 0, 59 * fWidthRatio, 59 * fWidthRatio);
		mRectCloseBT.x = mRectCenter.x - mRectCloseBT.width / 2;
		mRectCloseBT.y = mRectCenter.y - mRectCloseBT.height / 2;
		
		// The help title takes the Quit row; the four 50-unit number rows end at 300 units, within
		// the 331 panel.
		mRectHelpTitleBT = mRectQuitBT;
		mRectHelpNumberBT = new Rect[4];
		mRectHelpNumberBT[0] = new Rect(0, mRectHelpTitleBT.height, mRectCenter.width, 50 * fHeightRatio);
		mRectHelpNumberBT[1] = new Rect(0, mRectHelpTitleBT.height + mRectHelpNumberBT[0].height, mRectCenter.width, 50 * fHeightRatio);
		mRectHelpNumberBT[2] = new Rect(0, mRectHelpTitleBT.height + mRectHelpNumberBT[0].height * 2, mRectCenter.width, 50 * fHeightRatio);
		mRectHelpNumberBT[3] = new Rect(0, mRectHelpTitleBT.height + mRectHelpNumberBT[0].height * 3, mRectCenter.width, 50 * fHeightRatio);
		
		mRectText = new Rect(0, 0, 714 * fWidthRatio, 164 * fHeightRatio);
		mRectText.x = Screen.width / 2 - mRectText.width / 2;
		// The text box sits 20 scaled units below the panel.
		mRectText.y = mRectCenter.y + mRectCenter.height + 20 * fHeightRatio;
		
		mRectBlackBkg = new Rect(0, 0, Screen.width, Screen.height);
		
		// Awake runs once per instance, so the inspector font sizes and paddings are scaled once
		// here.
		styleQuit.fontSize = (int)(styleQuit.fontSize * fHeightRatio);
		styleQuit.padding.top = (int)(styleQuit.padding.top * fHeightRatio);
		
		styleContinue.fontSize = (int)(styleContinue.fontSize * fHeightRatio);
		styleContinue.padding.top = (int)(styleContinue.padding.top * fHeightRatio);
		
		switch( Singleton<LangManager>.Instance.GetLang() ) {
		case "SP":
			// Spanish shrinks this label to 90 percent before scaling, using integer maths: 30
			// becomes 27.
			styleSound.fontSize = styleSound.fontSize * 9 / 10;
			break;
		}
		styleSound.fontSize = (int)(styleSound.fontSize * fHeightRatio);
		styleSound.padding.top = (int)(styleSound.padding.top * fHeightRatio);
		styleHelp.fontSize = (int)(styleHelp.fontSize * fHeightRatio);
		styleHelp.padding.top = (int)(styleHelp.padding.top * fHeightRatio);
		styleHelpNumber.fontSize = (int)(styleHelpNumber.fontSize * fHeightRatio);
		styleHelpNumber.padding.top = (int)(styleHelpNumber.padding.top * fHeightRatio);
		
		styleTextTemp.fontSize = (int)(styleTextTemp.fontSize * fHeightRatio);
		styleTextTemp.padding.top = (int)(styleTextTemp.padding.top * fHeightRatio);
		
		// Notepad and Level are taken from this same GameObject; the state handlers call them
		// without null checks.
		mNotepad = gameObject.GetComponent<Notepad>();
		mLevel = gameObject.GetComponent<Level>();
	}
	
	void OnWaitGUI() {
	}
	
	void OnOptionsGUI() {
		
		DrawBkg();
		DrawOptions();
	}
	
	void OnOptionsBegin() {
		// The label is white only when the volume is exactly 1, matching the toggle in
		// DrawOptions.
		styleSound.normal.textColor = (AudioListener.volume == 1) ? Color.white : Color.grey;
		OnDefaultBegin();
	}
	
	void OnHelpGUI() {
		DrawBkg();
		DrawHelp();
	}
	
	void OnHelpEnd() {
		OnDefaultEnd();
		// Cleared so that the help panel reopens with no text showing.
		m_iCurrentHelp = -1;
	}
	
	
	void OnNotepadBegin() {
		OnDefaultBegin();
		mNotepad.OpenNotepad(-1);
	}
	
	void OnNotepadEnd() {
		OnDefaultEnd();
		mNotepad.CloseNotepad();
	}
	
	void OnDefaultBegin() {
		mLevel.Pause(true);
	}
	
	void OnDefaultEnd() {
		mLevel.UnPause();
	}
	
	/// <summary>
	/// Copies the skin's textArea style with the font set 1.25 times larger in integer maths, so 20
	/// becomes 25; styleTextTemp was already scaled in Awake.
	/// </summary>
	void Initialize() {
		styleText = new GUIStyle(GUI.skin.textArea);
		styleText.font = styleTextTemp.font;
		styleText.fontSize = styleTextTemp.fontSize + styleTextTemp.fontSize / 4;
		styleText.normal.textColor = styleTextTemp.normal.textColor;
		styleText.alignment = styleTextTemp.alignment;
		styleText.padding = styleTextTemp.padding;
		
		m_strQuit = Singleton<TextManager>.Instance.GetText("QUIT", "Notepad", "Common");
		m_strContinue = Singleton<TextManager>.Instance.GetText("CONTINUE", "Notepad", "Common");
		m_strSound = Singleton<TextManager>.Instance.GetText("SOUND", "Notepad", "Common");
		m_strHelp = Singleton<TextManager>.Instance.GetText("HELP", "Notepad", "Common");
		
		// A 1x1 black texture at 75 percent alpha, which DrawBkg stretches over the whole screen.
		mTexBlack = MakeTex(1, 1, new Color(0,0,0, 0.75f));
		m_bInitialize = true;
	}
	
	public override void OnGUI() {
		
		base.OnGUI();
		
		if( !m_bInitialize )
			Initialize();
		
		// The notepad button appears only when showNotepad is set and the notepad save key holds
		// 1; the "new" style is used while Notepad reports a new object.
		if( showNotepad && Singleton<SaveManager>.Instance.GetSavedData( Notepad.SAVED_KEY ) == 1 ) 
		{
			if( Notepad.HasNewObject() ) 
			{
				if( GUI.Button(mRectBlockBT, string.Empty, btBlocNoteNew ) )
				{
					// A click is ignored only while idle with the level already paused; closing
					// the notepad tells the stage before returning to SWait.
					if( GetState() != SWait || !mLevel.IsPaused() )
					{
						if( GetState() == SNotepad ) {
							Level lvl = gameObject.GetComponent<Level>();
							if( lvl != null ) {
								Stage stg = lvl.GetStage();
								if( stg != null ) {
									stg.NotepadLeft();
								}
							}
							ChangeState(SWait);
						}
						else {
							ChangeState(SNotepad);
						}
					}
				}
			}
			else 
			{
				if( GUI.Button(mRectBlockBT, string.Empty, btBlocNote ) )
				{
					if( GetState() != SWait || !mLevel.IsPaused() )
					{
						if( GetState() == SNotepad ) {
							Level lvl = gameObject.GetComponent<Level>();
							if( lvl != null ) {
								Stage stg = lvl.GetStage();
								if( stg != null ) {
									stg.NotepadLeft();
								}
							}
							ChangeState(SWait);
						}
						else {
							ChangeState(SNotepad);
						}
					}
				}
			}
		}
		
		if( GUI.Button(mRectOptionsBT, string.Empty, btOption ) )
		{
			// Uses the same guard as the notepad button, then toggles the options panel open or
			// closed.
			if( GetState() != SWait || !mLevel.IsPaused() )
			{
				if( GetState() == SOptions )
					ChangeState(SWait);
				else 
					ChangeState(SOptions);
			}
		}
		
		// The help button exists only when at least one help entry is set.
		if( lstHelp != null && lstHelp.Count > 0 ) {
			if( GUI.Button(mRectHelpBT, string.Empty, btHelp ) ) 
			{
				if( GetState() != SWait || !mLevel.IsPaused() )
				{
					if( GetState() == SHelp )
						ChangeState(SWait);
					else 
						ChangeState(SHelp);
				}
			}
		}
	}
	
	/// <summary>
	/// Fills width times height pixels with one colour; Apply pushes the pixels to the texture.
	/// </summary>
	Texture2D MakeTex(int width, int height, Color col)
    {
        Color[] pix = new Color[width * height];
        for(int i = 0; i < pix.Length; ++i)
        {
            pix[i] = col;
        }
        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;
    }
	
	void DrawBkg() {
		GUI.DrawTexture(mRectBlackBkg, mTexBlack);
	}
	
	void DrawOptions() {
		// Rectangles inside the group are relative to the panel's top-left corner.
		GUI.BeginGroup(mRectCenter);
		
		GUI.DrawTexture(mRectBkg, bkgOption);

		if( GUI.Button(mRectQuitBT, m_strQuit, styleQuit) ) {
			// Stops the stage without changing the HUD state.
			mLevel.GetStage().Stop();
		}
		
		if( GUI.Button(mRectContinueBT, m_strContinue, styleContinue) ) {
			ChangeState(SWait);
		}
		
		if( GUI.Button(mRectSoundBT, m_strSound , styleSound) ) {
			// Any volume other than exactly 1 is set to 1, and 1 is set to 0.
			AudioListener.volume = (AudioListener.volume == 1) ? 0 : 1;
			styleSound.normal.textColor = (AudioListener.volume == 1) ? Color.white : Color.grey;
		}
		
		GUI.EndGroup();
		
		// Drawn after EndGroup because its rectangle is in screen coordinates.
		if( GUI.Button(mRectCloseBT, string.Empty, btClose) ) {
			ChangeState(SWait);
		}
	}
	
	void DrawHelp() {
		
		GUI.BeginGroup(mRectCenter);
		
		GUI.DrawTexture(mRectBkg, bkgOption);
		
		// The title is drawn as a button with an empty body, so clicking it does nothing.
		if( GUI.Button(mRectHelpTitleBT, m_strHelp, styleHelp) ) {
		}
		
		if( lstHelp != null ) {
			for( int i = 0; i < lstHelp.Count; ++i ) {
				if( GUI.Button(mRectHelpNumberBT[i], (i + 1).ToString(), styleHelpNumber) ) {
					// Clicking the shown number again hides its text; clicking another number
					// switches to it.
					if( m_iCurrentHelp == i ) { m_iCurrentHelp = -1; }
					else { m_iCurrentHelp = i; }
				}
			}
		}
		
		GUI.EndGroup();
		
		if( m_iCurrentHelp > -1 ) {
			// The entry is a text key, looked up under "Dialog" for the current stage's name.
			GUI.Label( mRectText,
						Singleton<TextManager>.Instance.GetText(lstHelp[ m_iCurrentHelp ], "Dialog", mLevel.GetStage().strName ),
						styleText );
		}
		
		if( GUI.Button(mRectCloseBT, string.Empty, btClose) ) {
			ChangeState(SWait);
		}
	}
}
