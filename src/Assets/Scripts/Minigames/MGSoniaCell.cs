/*
 * Drives a phone screen through PhoneState flags. A nested code minigame handles PIN entry, and
 * then a menu offers four buttons that open call and SMS screens, each with a button back to the
 * menu. Assigning m_phoneState shows only the matching screen and buttons and ORs the state into
 * m_screenSeen. The minigame finishes when the menu is reached again after all four call and SMS
 * screens have been seen.
 */
using UnityEngine;

public class MGSoniaCell : AnimatedMinigame 
{
	/// <summary>
	/// Each state is a single bit, from 1 to 32, so states can be combined into the byte mask
	/// m_screenSeen.
	/// </summary>
	protected enum PhoneState : byte
	{
		Pin =  1 << 0,
		Menu = 1 << 1,
		CallReceived = 1 << 2,
		CallSended = 1 << 3,
		SmsReceived = 1 << 4,
		SmsSended = 1 << 5
	}
	
	public CodeAnimatedMinigame mgPin;
	public GameObject pinScreen;
	public GameObject menuScreen;
	public GameObject callReceivedScreen;
	public GameObject callSendedScreen;
	public GameObject smsReceivedScreen;
	public GameObject smsSendedScreen;
	
	public ButtonManager buttonCallReceived;
	public ButtonManager buttonCallSended;
	public ButtonManager buttonSmsReceived;
	public ButtonManager buttonSmsSended;
	public ButtonManager buttonMenu;
	
	private byte m_screenSeen;

	protected PhoneState mm_phoneState;
	
	public override void SetHUD(HUD hudInstance)
	{
		base.SetHUD(hudInstance);
		// Forwarded so the nested PIN minigame uses the same HUD.
		mgPin.SetHUD(hudInstance);
	}
	
	protected PhoneState m_phoneState {
		get {
			return mm_phoneState;
		}
		set { 
			mm_phoneState = value;
			
			mgPin.text.gameObject.SetActive((value & PhoneState.Pin) != 0);
			
			pinScreen.SetActive((value & PhoneState.Pin) != 0);
			menuScreen.SetActive((value & PhoneState.Menu) != 0);
			callReceivedScreen.SetActive((value & PhoneState.CallReceived) != 0);
			callSendedScreen.SetActive((value & PhoneState.CallSended) != 0);
			smsReceivedScreen.SetActive((value & PhoneState.SmsReceived) != 0);
			smsSendedScreen.SetActive((value & PhoneState.SmsSended) != 0);
			
			buttonCallReceived.gameObject.SetActive((value & PhoneState.Menu) != 0);
			buttonCallSended.gameObject.SetActive((value & PhoneState.Menu) != 0);
			buttonSmsReceived.gameObject.SetActive((value & PhoneState.Menu) != 0);
			buttonSmsSended.gameObject.SetActive((value & PhoneState.Menu) != 0);
			
			buttonMenu.gameObject.SetActive((value & (PhoneState.CallReceived | PhoneState.CallSended | PhoneState.SmsReceived | PhoneState.SmsSended)) != 0);
			
			m_screenSeen |= (byte) value;
			if (value == PhoneState.Menu)
			{
				byte callAndSmsScreens = (byte) (PhoneState.CallReceived | PhoneState.CallSended | PhoneState.SmsReceived | PhoneState.SmsSended);
				// The four call and SMS bits sum to 60 (4+8+16+32). After Pin, Menu and
				// CallReceived the mask is 7, and 7 & 60 = 4, so the game is not finished. Once
				// all four screens have been seen the mask is 63, and 63 & 60 = 60.
				m_bFinished = (m_screenSeen & callAndSmsScreens) == callAndSmsScreens;
			}
		}
	}
	
	public override void Play ()
	{
		base.Play ();
		//We init state call
		m_phoneState = PhoneState.Pin;
		mgPin.Play();
	}
	
	public override void Update ()
	{
		base.Update ();
		
		switch (m_state)
		{
		case MGState.Play:
			switch (m_phoneState)
			{
			case PhoneState.Pin:
				// The nested PIN minigame is updated from here, and the menu appears as soon as it
				// reports finished.
				mgPin.Update();
				if (mgPin.IsFinish())
				{
					m_phoneState = PhoneState.Menu;
				}
				break;
			case PhoneState.Menu:
				// Buttons are checked in order. If several report good in one frame, each one
				// sends its signal and the last one checked sets the screen.
				if (buttonCallReceived.IsGood())
				{
					buttonCallReceived.Treated();
					m_phoneState = PhoneState.CallReceived;
					AddSignal("CallReceived");
				}
				if (buttonCallSended.IsGood())
				{
					buttonCallSended.Treated();
					m_phoneState = PhoneState.CallSended;
					AddSignal("CallSended");
				}
				if (buttonSmsReceived.IsGood())
				{
					buttonSmsReceived.Treated();
					m_phoneState = PhoneState.SmsReceived;
					AddSignal("SmsReceived");
				}
				if (buttonSmsSended.IsGood())
				{
					buttonSmsSended.Treated();
					m_phoneState = PhoneState.SmsSended;
					AddSignal("SmsSended");
				}
				break;
			case PhoneState.CallReceived:
			case PhoneState.CallSended:
			case PhoneState.SmsReceived:
			case PhoneState.SmsSended:
				if (buttonMenu.IsGood())
				{
					buttonMenu.Treated();
					m_phoneState = PhoneState.Menu;
				}
				break;
			}
			break;
		}
	}
}
