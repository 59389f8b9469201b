/*
 * Shows one of nine intro or result panels through the "HUD_On" animation and calls back when that
 * ends. Each Launch method stores the callback, hides every panel, activates the one matching its
 * win or loss flag, then enables the render camera and plays the animation. OnAnimEnd invokes the
 * stored callback, switches the camera off and hides everything again.
 */
using UnityEngine;

public class IReward : MonoBehaviour 
{
	public GameObject debriefWin;
	public GameObject debriefLoose;
	public GameObject mgWin;
    public GameObject monologIntro;
	public GameObject monologWin;
	public GameObject monologLoose;
	public GameObject dialogIntro;
	public GameObject dialogWin;
	public GameObject dialogLoose;
	
	public Camera renderCamera;
		
	private bool m_bIsInAnim;
	
	/// <summary>
	/// Each Launch overwrites this, so only the latest callback is invoked by OnAnimEnd.
	/// </summary>
	private RewardCallBack m_rdCB;

	void Start()
	{
		// The camera stays off until a Launch call, so nothing is drawn while no panel is shown.
		renderCamera.enabled = false;
	}
	
	public void LaunchDebriefReward(bool bWin, RewardCallBack rdCB)
	{
		m_rdCB = rdCB;
		
		HideAll();
		
		if(bWin)
		{
			debriefWin.SetActive(true);
		}
		else
		{
			debriefLoose.SetActive(true);
		}
		
		StartAnimation();
	}
	
	public void LaunchMgReward(RewardCallBack rdCB)
	{
		m_rdCB = rdCB;
		
		HideAll();
		
		mgWin.SetActive(true);
		
		StartAnimation();
	}
	
	public void LaunchMonologIntro(RewardCallBack rdCB)
	{
		m_rdCB = rdCB;
		
		HideAll();
		
		monologIntro.SetActive(true);
		
		StartAnimation();
	}
	
	public void LaunchMonologReward(bool bWin, RewardCallBack rdCB)
	{
		m_rdCB = rdCB;
		
		HideAll();
		
		if(bWin)
		{
			monologWin.SetActive(true);
		}
		else
		{
			monologLoose.SetActive(true);
		}
		
		StartAnimation();
	}
	
	public void LaunchDialogIntro(RewardCallBack rdCB)
	{
		m_rdCB = rdCB;
		
		HideAll();
		
		dialogIntro.SetActive(true);
		
		StartAnimation();
	}
	
	public void LaunchDialogReward(bool bWin, RewardCallBack rdCB)
	{
		m_rdCB = rdCB;
		
		HideAll();
		
		if(bWin)
		{
			dialogWin.SetActive(true);
		}
		else
		{
			dialogLoose.SetActive(true);
		}
		
		StartAnimation();
	}
	
	public void OnAnimEnd()
	{
		// A null callback is allowed; the panel still closes.
		if(m_rdCB != null)
			m_rdCB();
		
		renderCamera.enabled = false;
		
		HideAll();
	}
	
	/// <summary>
	/// Must cover every panel field, or a panel left out would stay visible next to the following
	/// one.
	/// </summary>
	void HideAll()
	{
		debriefWin.SetActive(false);
		debriefLoose.SetActive(false);
		mgWin.SetActive(false);
		monologWin.SetActive(false);
		monologLoose.SetActive(false);
		dialogWin.SetActive(false);
		dialogLoose.SetActive(false);
        monologIntro.SetActive(false);
        dialogIntro.SetActive(false);
	}
	
	void StartAnimation()
	{
		renderCamera.enabled = true;
		
		animation.Play("HUD_On");
	}
	
	/// <summary>
	/// Only stops the animation: the callback is not invoked and the camera stays enabled.
	/// </summary>
	public void Stop()
	{
		animation.Stop();
	}
}
