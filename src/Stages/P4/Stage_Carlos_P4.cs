/*
 * Drives the Carlos stage as a small state machine whose state lives entirely in SaveManager: its
 * own step (0 before the first visit, 1 after it, 2 once the escape theme succeeds) and values
 * under the chest and cards stage names, where at least 1 means done and at least 2 means
 * discussed here. Play launches one dialog chosen from those values, clicks route to in-game
 * dialogs or to the substages, and dialog-end callbacks chain further dialogs. The exit ends the
 * stage only once step is 2 and chest, gun and cards are all settled.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Stage_Carlos_P4 : Stage
{
	public static string	LEVEL_NAME	= "Carlos";
	public static string	PHASE		= "P4";
	public static string	NAME		= PHASE + "_" + LEVEL_NAME;

	public Stage_Carlos_P4( GameSession game )
		: base( game )
	{
		m_strLevel				= "W" + LEVEL_NAME;
		m_strName				= PHASE + "_" + LEVEL_NAME;
		m_strAmbienceMusic		= "Carlos_Ambience";

		m_aDialog.Add( "sceCarlosBooks" );
		m_aDialog.Add( "sceCarlosMask" );
		m_aDialog.Add( "sceCarlosKitchen" );
		m_aDialog.Add( "sceCarlosTv" );
		m_aDialog.Add( "sceCarlosPortrait" );
		m_aDialog.Add( "sceCarlosWarning" );
		m_aDialog.Add( "mgdCarlosFirstVisit" );
		m_aDialog.Add( "sceCarlosExitRefuse" );
		m_aDialog.Add( "sceCarlosFirstVisit" );
		m_aDialog.Add( "sceCarlosNoPanic" );
		m_aDialog.Add( "mgdCarlosThemeTryToKillEd" );
		m_aDialog.Add( "sceCarlosExitRefuseGun" );
		m_aDialog.Add( "sceCarlosExitRefuseCarlos" );
		m_aDialog.Add( "mgdCarlosThemeEscape" );
		m_aDialog.Add( "sceCarlosGameExtro" );
		m_aDialog.Add( "mgdPhotoVaudouEd" );
	}

	/// <summary>
	/// All four conditions must hold; e.g. step 2 with chest and gun discussed but a cards value of
	/// 0 returns false, so the Exit click falls through to a refusal dialog.
	/// </summary>
	private bool	CheckEnd()
	{
		if( m_step == 2 && m_bChestInterroged && m_bGunInterroged && m_bCardsOk )
		{
			LaunchDialogInGame( "sceCarlosGameExtro" );
			return true;
		}
		return false;
	}

	public override void	Play()
	{
		base.Play();

		// Re-evaluated on each Play so the object's visibility follows the saved chest value.
		if( m_bChestOk )
		{
			m_Level.SetEditableObjectVisible( 0, true );
		}
		else
		{
			m_Level.SetEditableObjectVisible( 0, false );
		}
		
		// Applies activation from the saved values up front; the first-visit write below reapplies
		// it through the m_step setter.
		setActivationForStepState();

		// At most one of these branches fires per Play, and the chest branch is checked first;
		// with the chest done and the character unlocked, the cards dialog is still reached
		// through its inner branch.
		if( m_step == 0 ) // Premiere visite
		{
			LaunchDialogInGame( "sceCarlosFirstVisit" );
			m_step = 1;
		}
		else if( m_bChestOk )
		{
			// NPA_CARLOS is unlocked only when mgdCarlosFirstVisit ends, and that dialog is
			// launched when sceCarlosNoPanic ends, so until then each Play with the chest done
			// replays sceCarlosNoPanic.
			if( !Notepad.IsUnlockedObject( "NPA_CARLOS" ) )
			{
				LaunchDialogInGame( "sceCarlosNoPanic" );
				m_bChestInterroged = true;
			}
			else if( m_bCardsOk && !m_bCardsInterroged )
			{
				LaunchDialogInGame( "mgdPhotoVaudouEd" );
				m_bCardsInterroged = true;
			}
		}
		else if( m_bCardsOk && !m_bCardsInterroged )
		{
			LaunchDialogInGame( "mgdPhotoVaudouEd" );
			m_bCardsInterroged = true;
		}
	}
	
	/// <summary>
	/// Backed by the saved value under NAME, so it persists across stages and reads 0 before
	/// anything is saved; every write also reapplies object activation.
	/// </summary>
	protected int m_step
	{
		get
		{
			return Singleton< SaveManager >.Instance.GetSavedData( NAME );
		}
		set
		{
			Singleton< SaveManager >.Instance.SaveData( NAME, value, true );
			setActivationForStepState();
		}
	}

	/// <summary>
	/// Cards and chest each share one saved value with their substage: 1 or more means the substage
	/// is done, 2 or more means its result was discussed here.
	/// </summary>
	protected bool	m_bCardsOk
	{
		get
		{
			return Singleton< SaveManager >.Instance.GetSavedData( Stage_CarlosCards.NAME ) >= 1;
		}
	}
	
	protected bool	m_bChestOk
	{
		get
		{
			return Singleton< SaveManager >.Instance.GetSavedData( Stage_CarlosChest.NAME ) >= 1;
		}
	}
	
	/// <summary>
	/// The setter only ever writes 2; assigning false does nothing, so the flag cannot be cleared
	/// from here.
	/// </summary>
	protected bool	m_bCardsInterroged
	{
		get
		{
			return Singleton< SaveManager >.Instance.GetSavedData( Stage_CarlosCards.NAME ) >= 2;
		}
		set
		{
			if( value )
				Singleton< SaveManager >.Instance.SaveData( Stage_CarlosCards.NAME, 2, true );
		}
	}
	
	protected bool	m_bChestInterroged
	{
		get
		{
			return Singleton< SaveManager >.Instance.GetSavedData( Stage_CarlosChest.NAME ) >= 2;
		}
		set
		{
			if( value )
				Singleton< SaveManager >.Instance.SaveData( Stage_CarlosChest.NAME, 2, true );
		}
	}

	protected bool	m_bGunAnalysed
	{
		get
		{
			return Notepad.IsClueAnalysed( "NPC_CARLOSGUN" );
		}
	}
	
	/// <summary>
	/// Stored under a separate key built from NAME, e.g. P4_Carlos_CARLOSGUN, with 1 meaning the
	/// gun theme succeeded.
	/// </summary>
	protected bool	m_bGunInterroged
	{
		get
		{
			return Singleton< SaveManager >.Instance.GetSavedData( NAME + "_CARLOSGUN" ) >= 1;
		}
		set
		{
			if( value )
				Singleton< SaveManager >.Instance.SaveData( NAME + "_CARLOSGUN", 1, true );
		}
	}
	
	/// <summary>
	/// Index 3 is clickable only while step is below 2 and the chest is done, index 7 only while
	/// the chest is not done, and index 9 only while the cards are not done.
	/// </summary>
	private void	setActivationForStepState()
	{
		m_Level.SetInteractiveObjectActive( 3, m_step < 2 && m_bChestOk ); // Coffre
		m_Level.SetInteractiveObjectActive( 7, !m_bChestOk );
		m_Level.SetInteractiveObjectActive( 9, !m_bCardsOk );  // Tarot
	}

	
	/// <summary>
	/// Once the gun clue is analysed, the gun theme is offered on every exit from the notepad until
	/// it has succeeded.
	/// </summary>
	public override void		NotepadLeft()
	{
		if( m_bGunAnalysed && !m_bGunInterroged )
		{
			LaunchDialog( "mgdCarlosThemeTryToKillEd" );
		}
	}
	
	protected override void		OnInteractiveDialogSucceded( string strDialog, int nbFail )
	{
		switch( strDialog )
		{
			// Only success of these two dialogs changes state; passing the escape theme sets step
			// 2, which deactivates object 3 and lets CheckEnd succeed.
			case "mgdCarlosThemeTryToKillEd":	m_bGunInterroged	= true; break;
			case "mgdCarlosThemeEscape":	Notepad.UnlockNote( "NPN_ESCAPEHELP" ); m_step = 2; break;
		}
	}

	protected override void		OnDialogEnd( string strDialog )
	{
		base.OnDialogEnd( strDialog );
		
		switch( strDialog )
		{
		case "mgdCarlosFirstVisit":
			Notepad.UnlockCharacter( "NPA_CARLOS" );
			Notepad.UnlockClue( "NPC_CARLOSGUN" );
			break;
		// Relaunches the gun theme until a success has set m_bGunInterroged, so a failed attempt
		// is repeated at once.
		case "mgdCarlosThemeTryToKillEd":
			if( !m_bGunInterroged )
			{
				LaunchDialog( "mgdCarlosThemeTryToKillEd" );
			}
			break;
		case "mgdCarlosThemeEscape":
			break;
		}
	}
	
	protected override void	OnDialogInGameEnd( string strDialog )
	{
		base.OnDialogInGameEnd( strDialog );
		
		switch( strDialog )
		{
			// sceCarlosNoPanic leads into the interactive mgdCarlosFirstVisit, whose end unlocks
			// the character and the gun clue.
			case "sceCarlosNoPanic":
				LaunchDialog( "mgdCarlosFirstVisit" );
				break;

			case "sceCarlosGameExtro":
				m_gameSession.GoToStage( Stage_Red_P4.NAME );
				break;
		}
	}

	protected override void _OnInteractiveObjectClick( GameObject objClick )
	{
		base._OnInteractiveObjectClick( objClick );
		
		switch( objClick.name )
		{
			case "Books":
				LaunchDialogInGame( "sceCarlosBooks" );
				break;

			case "Kitchen":
				LaunchDialogInGame( "sceCarlosKitchen" );
				break;

			case "Mask":
				LaunchDialogInGame( "sceCarlosMask" );
				break;

			case "Carlos":
				LaunchDialog( "mgdCarlosThemeEscape" );
				break;

			case "Warning":
				LaunchDialogInGame( "sceCarlosWarning" );
				break;

			case "Tv":
				LaunchDialogInGame( "sceCarlosTv" );
				break;

			case "Paint":
				LaunchDialogInGame( "sceCarlosPortrait" );
				break;

			case "Chest":
				m_gameSession.GoToStage( Stage_CarlosChest.NAME );
				break;

			case "Exit":
				// Refusals are checked in order: unanalysed gun first, then step below 2, then a
				// generic refusal; the first two apply only once the chest is done.
				if( !CheckEnd() )
				{
					if( !m_bGunAnalysed && m_bChestOk )
						LaunchDialogInGame( "sceCarlosExitRefuseGun" );
					else if( m_step < 2 && m_bChestOk )
						LaunchDialogInGame( "sceCarlosExitRefuseCarlos" );
					else
						LaunchDialogInGame( "sceCarlosExitRefuse" );
				}
				break;

			case "Tarot":
				m_gameSession.GoToStage( Stage_CarlosCards.NAME );
				break;
		}
	}
}
