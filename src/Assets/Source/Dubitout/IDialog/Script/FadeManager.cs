/*
 * Draws a full-screen texture through immediate-mode GUI and animates its alpha over fFadeTime
 * seconds. FadeOut raises the alpha from 0 to 1 and FadeIn lowers it from 1 to 0, both timed from
 * fFadeStart. Initialize has to run before OnGUI draws, because it sets the rectangle and the
 * texture; the rectangle keeps the screen size from that call. Pause freezes the animation and
 * moves the start time forward on resume.
 */
using UnityEngine;

public class FadeManager : Singleton<FadeManager>
{
    private GUIStyle myStyle;
    private Rect mRect;
    private bool bFade;
    private bool bFadeOut;
    private bool bFadeIn;
    private float fFadeTime = 0.35f;
    private float fFadeStart;
    public Texture fadeTexture;
    private Color mFadeColor;

    private bool m_bPause;
    private float m_fPauseTime;
	
	public FadeManager()
    {
    }

    public void Initialize(Texture texBlack)
    {
        mRect = new Rect(0, 0, Screen.width, Screen.height);
        fadeTexture = texBlack;
        mFadeColor = GUI.color;
    }

    public void OnGUI()
    {
        if (!bFade)
        {
            return;
        }
        if (!m_bPause)
        {

            // Alpha is worked out from elapsed time rather than stepped: 0.175 s into a fade in
            // gives 1 - 0.175/0.35 = 0.5.
            if (bFadeIn && mFadeColor.a > 0.0f)
            {
                mFadeColor.a = 1.0f - (Time.time - fFadeStart) / fFadeTime;
                GUI.color = mFadeColor;
            }

            // Only a finished fade in clears bFade, and drawing stops; a finished fade out leaves
            // bFade set, so the texture keeps drawing at full opacity.
            if (bFadeIn && mFadeColor.a <= 0.0f)
            {
                bFadeIn = false;
                bFade = false;
            }

            if (bFadeOut && mFadeColor.a < 1.0f)
            {
                mFadeColor.a = (Time.time - fFadeStart) / fFadeTime;
                GUI.color = mFadeColor;
            }

            if (bFadeOut && mFadeColor.a >= 1.0f)
            {
                bFadeOut = false;
            }
        }

        GUI.DrawTexture(mRect, fadeTexture);
    }

    public void FadeOut()
    {
        bFadeOut = true;
        bFade = true;
        mFadeColor.a = 0.0f;
        fFadeStart = Time.time;
    }

    /// <summary>
    /// Returns true when no fade out is running, so it reads as "fade out done".
    /// </summary>
    public bool IsFadeOut()
    {
        return !bFadeOut;
    }

    public bool IsFadeIn()
    {
        return !bFadeIn;
    }

    public bool IsActive()
    {
        return true;
    }

    public void FadeIn()
    {
        bFade = true;
        bFadeIn = true;
        mFadeColor.a = 1.0f;
        fFadeStart = Time.time;
    }

    public void Pause(bool bPause)
    {
        m_bPause = bPause;
        if (bPause)
        {
            m_fPauseTime = Time.time;
        }
        else
        {
            // The start is moved by the time spent paused: a 2 s pause pushes fFadeStart 2 s
            // later, so the alpha picks up where it stopped.
            fFadeStart += (Time.time - m_fPauseTime);
        }
    }
}
