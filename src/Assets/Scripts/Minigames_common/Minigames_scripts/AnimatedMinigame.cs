/*
 * Minigame that wraps play between an intro animation and a success sequence. Update acts as a
 * state machine: in Play, base.Update runs only once the intro clip has stopped. Succeed plays the
 * local success clip or goes straight to the shared reward animation on the "IReward" child of
 * "LevelCommon". When the last animation ends, m_bFinished is set.
 */
using System;
using UnityEngine;

public class AnimatedMinigame : Minigame
{
    protected enum MGState : byte
    {
        /// <summary>
        /// Update has no case for Custom, so a subclass in that state drives itself.
        /// </summary>
        Play = 1,
        Success, // when the minigame has succeeded
        CommonSuccess, // when it's playing the common "Good" animation.
        Custom, // when the minigame is custom
    }
	
	public AnimationClip introLocalAnim;
	public String introSound;
	
	public AnimationClip successLocalAnim;
	public String successLocalSound;
	
    private GameObject m_IRewardSuccess;

    protected MGState m_state = MGState.Play;

    static private string COMMON_REWARD_ANIMATION_NAME = "IReward_On";

    public override void Play()
    {
        base.Play();
        m_state = MGState.Play;

        // Requires a "LevelCommon" object in the scene; if it has no "IReward" child, success
        // finishes without the shared animation.
        GameObject go = GameObject.Find("LevelCommon");
        foreach (Transform t in go.transform)
        {
            if (t.name == "IReward")
            {
				m_IRewardSuccess = t.gameObject;
            }
        }

        // Animation and sound.
		if(introLocalAnim != null)
		{
	        // Speed is reset to 1 so that the clip plays forward at normal rate.
	        animation[introLocalAnim.name].speed = 1f;
	        animation.Play(introLocalAnim.name);
		}

        SoundManager.Instance.PlaySound(introSound);
    }
    
    protected virtual void Succeed()
    {
        SoundManager.Instance.PlaySound(successLocalSound);
		
		if(successLocalAnim != null)
		{
	        m_state = MGState.Success;
	
	        string iName = successLocalAnim.name;
	        animation[iName].speed = 1f;
	        animation.Play(iName);
		}else
		{
			PlayCommonSuccessAnimation();
		}
    }
	
	protected void PlayCommonSuccessAnimation()
	{
		if (m_IRewardSuccess != null)
		{
			SoundManager.Instance.PlaySound("WinGP");
			
	        m_state = MGState.CommonSuccess;

	        string iName = AnimatedMinigame.COMMON_REWARD_ANIMATION_NAME;
	        m_IRewardSuccess.SetActive(true);
	
	        Animation iAnimation = m_IRewardSuccess.animation;
	        iAnimation[iName].speed = 1f;
	        iAnimation.Play(iName);
		}
		else
		{
			// With no reward object the minigame ends at once.
			m_bFinished = true;
		}
	}
	
    public override void Update()
    {
        switch (m_state)
        {
            case MGState.Play:
                // Wait for the intro animation to finish.
                if (introLocalAnim == null || !animation.IsPlaying(introLocalAnim.name))
                {
					// Gameplay updates start only after the intro animation.
					base.Update();
                }
                break;

            case MGState.Success:
                // Wait for the "success" animation to finish.
                if (!animation.IsPlaying(successLocalAnim.name))
                {
					PlayCommonSuccessAnimation();
                }
                break;

            case MGState.CommonSuccess:
				
                // Wait for the common success animation to finish.
				if (!m_IRewardSuccess.animation.IsPlaying(AnimatedMinigame.COMMON_REWARD_ANIMATION_NAME))
				{
                    m_IRewardSuccess.SetActive(false);
					m_bFinished = true;
				}
                break;
        }
    }
}
