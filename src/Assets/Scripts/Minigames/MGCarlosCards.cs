/*
 * Runs a sequence of two-digit code riddles: each step shows one riddle and help key, and two
 * NumberTouchManagers hold the digits. Pressing the validate collider checks both managers; a
 * correct pair sends a signal, advances m_iStep and refreshes the riddle, help and reward lamps,
 * finishing after the last answer.
 */
using UnityEngine;

public class MGCarlosCards : AnimatedMinigame 
{
	/// <summary>
	/// One two-character entry per step, so the step count is this array's length.
	/// </summary>
	string[] aAnswer = {
		"25",
		"16",
		"54",
		"28",
		"30",
		"09",
		"33"
	};
	
	public NumberTouchManager[] aNumberManager;
	
	public GameObject[] aRiddles;
	
	public Collider validButton;
	
	public GameObject[] activeRewards;
	public GameObject[] disactiveRewards;
	
	public GameObject[] outActiveRewards;
	public GameObject[] outDisactiveRewards;
	
	int m_iStep;
	
	public override void Play ()
	{
		base.Play ();
		
		updateRiddle();
		updateReward();
		
		resetNumber();
		
	}
	
	public override void Pause (bool bPause)
	{
		base.Pause (bPause);

		foreach(NumberTouchManager ntm in aNumberManager)
		{
			ntm.enabled = !bPause;
		}
	}
	
	public override void Update ()
	{
		base.Update ();
		
		// Clicks are ignored while the box animation plays, so the feedback animation must end
		// before the next check.
		if (!animation.isPlaying && Input.GetMouseButtonDown(0) && Utils.IsRayCast(usrCamera.ScreenPointToRay(Input.mousePosition),validButton))
		{
			Singleton<SoundManager>.Instance.PlaySound("CarlosCards_Button");
			if (aNumberManager[0].IsGood() && aNumberManager[1].IsGood())
			{
				AddSignal("migWin"+m_iStep);

				Singleton<SoundManager>.Instance.PlaySound("CarlosCards_Win");
				Singleton<SoundManager>.Instance.PlaySound("CarlosCards_Lock");
				animation.Play("MGBoitier_Ok");
				m_iStep++;
				
				updateRiddle();
				updateReward();
				
				// resetNumber indexes aAnswer by m_iStep, so it only runs while a step remains.
				if (m_iStep >= aAnswer.Length)
				{
					m_bFinished = true;
				}
				else
				{
					resetNumber();
				}
			}
			else
			{
				Singleton<SoundManager>.Instance.PlaySound("CarlosCards_Loose");
				animation.Play("MGBoitier_NOk");
			}
		}
	}
	
	void resetNumber()
	{
		// For "25", manager 0 is reset with "2" and manager 1 with "5".
		aNumberManager[0].Reset(aAnswer[m_iStep][0].ToString());
		aNumberManager[1].Reset(aAnswer[m_iStep][1].ToString());
	}
	
	void updateRiddle()
	{
		helpKeys = new string[1];
		helpKeys[0] = "migHelp"+m_iStep+"_0";
		m_HUD.UpdateHelp(helpKeys);
		
		foreach(GameObject go in aRiddles)
		{
			go.SetActive(false);
		}

		if (m_iStep < aRiddles.Length)
		{
			aRiddles[m_iStep].SetActive(true);
		}
	}
	
	void updateReward()
	{
		// Lamps below m_iStep show as won: at step 2, indices 0 and 1 are active and the rest are
		// not. The out arrays mirror them.
		for (int i = 0; i < activeRewards.Length; i++)
		{
			activeRewards[i].SetActive(i < m_iStep);
			outActiveRewards[i].SetActive(activeRewards[i].activeSelf);
			disactiveRewards[i].SetActive(!activeRewards[i].activeSelf);
			outDisactiveRewards[i].SetActive(disactiveRewards[i].activeSelf);
		}
	}
}
