/*
 * Runs the final stage on the Red level: an intro on the first Play, then clicking Cases opens a
 * confirmation whose fail count gates the bilan dialog. After the Bilan component shows the result
 * and is disabled, a debrief, radio and extro chain plays the final movie and moves to the
 * credits. Progress lives in instance fields rather than the save.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Stage_Red_P4 : Stage_Red
{
	public static string	PHASE = "P4";
	public static string	NAME = PHASE + "_" + Stage_Red.LEVEL_NAME;

	public Stage_Red_P4( GameSession game )
		: base( game )
	{
		m_strName				= NAME;
		m_aDialog.Add( "intro" );
		m_aDialog.Add( "confirmBilan" );
		m_aDialog.Add( "mgdDebrief" );
		m_aDialog.Add( "migRadio" );
		m_aDialog.Add( "cutExtro" );
		m_aDialog.Add( "bilan" );
	}

	private Bilan	m_bilan;
	/// <summary>
	/// 0 before the intro, 1 after it, 2 once the bilan dialog succeeded; Cases reopens the
	/// confirmation only while this is below 2.
	/// </summary>
	private int		m_step;
    private int preMgiValue;
	private int		m_bilanFail;
	private bool	m_showBilan;

	public override void	Play()
	{
		base.Play();

		m_bilan = m_Level.GetComponent<Bilan>();
			
		m_Level.SetInteractiveObjectActive( 0, false );
		m_Level.SetInteractiveObjectActive( 2, false );

		if(m_step == 0)
		{
			m_step = 1;
			LaunchDialog( "intro" );
		}
	}

	protected override void	OnDialogInGameEnd( string strDialog )
	{
		base.OnDialogInGameEnd( strDialog );

		switch( strDialog )
		{
			case "migRadio":
				LaunchDialog( "cutExtro" );
				break;
		}
	}
	
	protected override void	OnInteractiveDialogSucceded( string strDialog, int nbFail )
	{
		switch( strDialog )
		{
			case "confirmBilan":
				preMgiValue = nbFail;
				break;

			case "bilan":
				m_bilanFail = nbFail;
				m_step = 2;
				break;
		}
	}

	protected override void	OnInteractiveDialogFailed( string strDialog, int nbFail )
	{
		switch( strDialog )
		{
		case "bilan":
			m_bilanFail = nbFail;
			break;
		}
	}
	
	protected override void	OnDialogEnd( string strDialog )
	{
		base.OnDialogEnd( strDialog );
		
		switch( strDialog )
		{
        case "confirmBilan":
            // The bilan starts only when the confirmation succeeded with exactly one fail
            // reported; a failed confirmation leaves preMgiValue at its previous value.
            if (preMgiValue == 1)
            {
                LaunchDialog("bilan");
            }
            break;

		case "bilan":
            m_showBilan = true;
            // m_bilan comes from Play and may be null; OnLevelUpdate then treats the display as
            // already finished on the next update.
            if( m_bilan != null )
            {
                m_bilan.result = m_bilanFail;
                m_bilan.enabled = true;
            }
			break;
		
		case "mgdDebrief":
			LaunchDialogInGame( "migRadio" );
			break;
		
		case "cutExtro":
			Handheld.PlayFullScreenMovie( "CUT_Final.mp4", Color.black, FullScreenMovieControlMode.Hidden );
			m_gameSession.GoToStage( Stage_Credits_P4.NAME );
			break;
		}
	}
	
	/// <summary>
	/// A missing or disabled Bilan ends the result display; the debrief follows only if the bilan
	/// had succeeded and set step 2, otherwise Cases can be clicked again.
	/// </summary>
	protected override void	OnLevelUpdate()
	{
		if( m_showBilan && ( m_bilan == null || !m_bilan.enabled ) )
		{
			m_showBilan = false;
			if( m_step == 2 )
			{
				LaunchDialog( "mgdDebrief" );
			}
		}
    }

	protected override void _OnInteractiveObjectClick( GameObject objClick )
	{
		// Clicks are ignored while the bilan result is on screen.
		if( m_showBilan ) // In bilan
			return;

		switch( objClick.name )
		{
			case "Cases":
				if( m_step < 2 )
				{
					LaunchDialog("confirmBilan");
				}
				break;

			default:
				base._OnInteractiveObjectClick( objClick );
				break;
		}
	}
}
