/*
 * Scrolls credits lines, read from a text asset, up the screen and ends the credits phase by
 * stopping the level's stage. CreateEntries turns each "[T]", "[N]" or "[B]" line into a
 * CreditsEntry. OnGUI then lays the entries out from a scroll offset that grows with elapsed time.
 * A click, or the last entry leaving the top of the screen, disables the component and stops the
 * stage.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class Credits : MonoBehaviour
{
    public GUIStyle NormalStyle;
    public GUIStyle TitleStyle;
    public TextAsset res;

    /// <summary>
    /// Scroll offset in pixels; starting at -200 puts the first entry 200 pixels below the bottom
    /// edge, since y = Screen.height - m_currY + idx.
    /// </summary>
    private float m_currY = -200.0f;
    private List<CreditsEntry> mEntries;
	private float m_fLastTime;
    public Level mLevel;

	void Update () {
		if ( Input.GetMouseButtonDown( 0 ) ) {
			Stop();
		}
	}

    private void OnGUI() {
        float y = 0.0f;
        int idx = 0;
        foreach (CreditsEntry entry in mEntries) {
            // idx is the running height of earlier entries, so after the loop y holds the position
            // of the last entry.
            y = (Screen.height - m_currY + idx);

			if( entry.IsVoid )
			{
                // A blank entry draws nothing and adds a fixed 36-pixel gap.
                idx += 36;
			}
			else if ( entry.IsTitle ) {
                GUI.Label(new Rect(0.0f, y, Screen.width, TitleStyle.fontSize), entry.Text, TitleStyle);
                idx += (TitleStyle.fontSize + 5);
            } else {
                GUI.Label(new Rect(0.0f, y, Screen.width, NormalStyle.fontSize), entry.Text, NormalStyle);
                idx += (NormalStyle.fontSize + 3);
            }
        }

		// Zero only before the first OnGUI call, so the first frame lays out without scrolling
		// instead of jumping by the whole Time.time.
		if( m_fLastTime > 0 )
		{
        	// Scrolls at 90 pixels per second whatever the frame rate: 0.5 s between calls adds
        	// 45.
        	m_currY += (Time.time - m_fLastTime)*30.0f*3.0f;
		}
		m_fLastTime = Time.time;

		// end the credits phase of the game
		if ( y < -100 ) {
			Stop();
		}
    }

	void Stop()
	{
		// Disabled first so OnGUI and Update stop calling Stop again on later frames.
		enabled = false;
		mLevel.GetStage().Stop();
	}

    private void Start() {
        CreateEntries();
        // Scales fonts to the screen height from a 600-pixel base: 20 at 600 high, 36 at 1080 high
        // (integer math).
        NormalStyle.fontSize = 20*Screen.height / 600;
        TitleStyle.fontSize = 24*Screen.height / 600;
    }

    protected void CreateEntries() {
        mEntries = new List<CreditsEntry>();
        using (StringReader reader = new StringReader(res.text)) {
            try {
                string line = reader.ReadLine();
                while (line != null) {

                    // Lines shorter than three characters are compared whole, and a line with any
                    // other prefix adds no entry.
                    switch (line.Length >= 3 ? line.Substring(0, 3) : line) {
            		case "[T]":
                        // title
                        mEntries.Add(new CreditsEntry(line.Substring(3), true));
	                    break;
                    case "[N]":
                        // normal entry
                        mEntries.Add(new CreditsEntry(line.Substring(3), false));
	                    break;
                    case "[B]":
                        // blank entry
                        mEntries.Add(new CreditsEntry(string.Empty, false, true));
	                    break;
                    }

                    line = reader.ReadLine();
                }
            } catch (Exception) {
            }
        }

        // credits are now entry ready.
    }
}

/// <summary>
/// One credits line: its text, whether it is a title, and whether it is a blank spacer (IsVoid),
/// which OnGUI checks before IsTitle.
/// </summary>
public class CreditsEntry {
    protected bool m_bTitle;
    protected bool m_bVoid;
    protected string m_strText;

    public CreditsEntry(string strText, bool bTitle, bool isVoid = false) {
        m_bTitle = bTitle;
        m_strText = strText;
        m_bVoid = isVoid;
    }

    public string Text { get { return m_strText; } }

    public bool IsTitle { get { return m_bTitle; } }
    public bool IsVoid { get { return m_bVoid; } }
}
