/*
 * Extends the code minigame as a phone keypad: the typed code is displayed with a dash after the
 * third character, and a looping wait sound plays while the buttons are active. The loop stops
 * when the buttons are disabled or the game is cancelled. It is held back while introSound plays,
 * and Update starts it once that intro has finished.
 */
using UnityEngine;

public class PhoneCodeAnimatedMinigame : CodeAnimatedMinigame {
	public string waitPhoneSound;

	private bool m_introPlayed;

	public PhoneCodeAnimatedMinigame() : base() {
	}

	protected override void PlayerCodeToText() {
		// For example "1234567" displays as "123-4567"; three or fewer characters show unchanged.
		if (m_playerCode.Length > 3) {
			text.text = m_playerCode.Substring(0, 3) + "-" + m_playerCode.Substring(3);
		} else {
			text.text = m_playerCode;
		}
	}

	protected override void ComponentsActivation(bool activate) {
		base.ComponentsActivation(activate);
		if (!string.IsNullOrEmpty(waitPhoneSound)) {
			if (activate && !SoundManager.Instance.IsSoundPlaying(waitPhoneSound) && (string.IsNullOrEmpty(introSound) || !SoundManager.Instance.IsSoundPlaying(introSound))) {
				SoundManager.Instance.PlaySound(waitPhoneSound, true);
			} else if (!activate && SoundManager.Instance.IsSoundPlaying(waitPhoneSound)) {
				SoundManager.Instance.StopSound(waitPhoneSound);
			}
		}
	}

	public override void Play() {
		m_introPlayed = string.IsNullOrEmpty(introSound);
		base.Play ();
	}

	public override void Update() {
		base.Update();

		if (!string.IsNullOrEmpty(introSound) && !string.IsNullOrEmpty(waitPhoneSound) && !m_introPlayed
		    && !SoundManager.Instance.IsSoundPlaying(introSound) && !SoundManager.Instance.IsSoundPlaying(waitPhoneSound)) {
			m_introPlayed = true;
			SoundManager.Instance.PlaySound(waitPhoneSound, true);
		}
	}

	protected override void Cancel() {
		base.Cancel ();
		if (!string.IsNullOrEmpty(waitPhoneSound) && SoundManager.Instance.IsSoundPlaying(waitPhoneSound)) {
			SoundManager.Instance.StopSound(waitPhoneSound);
		}
	}
}
