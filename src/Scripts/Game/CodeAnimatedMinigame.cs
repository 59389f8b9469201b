/*
 * Collects values from a set of buttons into a player code and compares it with the target code
 * once both have the same length. Each Play frame, CheckComponents appends the value of every
 * button reporting IsGood and marks it treated; with erase support, erase values remove characters
 * instead. A full-length mismatch shows the failed renderer and plays a random fail sound. During
 * that sound the buttons stay disabled and Update skips input until it ends, then clears the code.
 * A match does the same with the win sound before calling Succeed. Subclasses can reformat the
 * display and extend button activation.
 */
using UnityEngine;

public class CodeAnimatedMinigame : AnimatedMinigame {
	public ButtonManager[] components;
	public string code;
	public TextMesh text;

	public string[] failedSoundName;
	public string winSoundName;

	public Renderer winRenderer;
	public Renderer failedRenderer;

	public bool eraseSupport;
	public string eraseOne;
	public string eraseAll;

	/// <summary>
	/// Code typed so far, reset on Play and after each failed attempt.
	/// </summary>
	protected string m_playerCode;

	/// <summary>
	/// Non-empty while a fail or win sound is playing; Update uses these to hold input until that
	/// sound stops, and Stop clears both.
	/// </summary>
	private string m_failSoundName = string.Empty;
	private string m_winSoundName = string.Empty;

	public override void Pause(bool bPause) {
		base.Pause(bPause);
		foreach (ButtonManager b in components)
			b.enabled = !bPause;
	}

	public override void Play() {
		base.Play();
		m_playerCode = string.Empty;
		if (winRenderer != null) {
			winRenderer.enabled = false;
		}
		if (failedRenderer != null) {
			failedRenderer.enabled = false;
		}
		PlayerCodeToText();
		ComponentsActivation(true);
	}

	public override void Stop() {
		base.Stop();
		m_failSoundName = m_winSoundName = string.Empty;
	}

	protected virtual void PlayerCodeToText() {
		text.text = m_playerCode;
	}

	private void CheckComponents() {
		int nb = components.Length;
		for (int i = 0; i < nb; i++) {
			ButtonManager btn = components[i];
			if (btn.IsGood()) {
				string val = btn.value;
				if (eraseSupport) {
					// Erase values remove the last character (nothing when the code is empty) or
					// the whole code instead of being appended.
					if (val == eraseOne) {
						if (m_playerCode.Length > 0) {
							m_playerCode = m_playerCode.Substring(0, m_playerCode.Length - 1);
						}
					} else if (val == eraseAll) {
						m_playerCode = string.Empty;
					} else {
						m_playerCode += val;
					}
				} else {
					m_playerCode += val;
				}
				btn.Treated();
			}
		}
		bool codeFinished = false;
		if (code.Length == m_playerCode.Length) {
			codeFinished = code.Equals(m_playerCode);

			if (!codeFinished) {
				if (failedRenderer != null) {
					failedRenderer.enabled = true;
				}
				if (failedSoundName != null && failedSoundName.Length > 0) {
					ComponentsActivation(false);
					m_failSoundName = failedSoundName[Random.Range(0, failedSoundName.Length)];
					SoundManager.Instance.PlaySound(m_failSoundName, false);
					AddSignal("fail");
				} else {
					// Without fail sounds a wrong code is cleared at once, with no pause.
					m_playerCode = string.Empty;
				}
			} else {
				if (winRenderer != null) {
					winRenderer.enabled = true;
				}
				if (!string.IsNullOrEmpty(winSoundName)) {
					AddSignal("win");
					ComponentsActivation(false);
					m_winSoundName = winSoundName;
					SoundManager.Instance.PlaySound(m_winSoundName, false);
				} else {
					Succeed();
				}
			}
		}

		PlayerCodeToText();
	}

	protected virtual void ComponentsActivation(bool activate) {
		int nb = components.Length;
		for (int i = 0; i < nb; i++) {
			components[i].SetTouchActive(activate);
		}
	}

	public override void Update() {
		if (m_failSoundName != string.Empty) {
			if (!SoundManager.Instance.IsSoundPlaying(m_failSoundName)) {
				if (failedRenderer != null) {
					failedRenderer.enabled = false;
				}
				m_failSoundName = string.Empty;
				m_playerCode = string.Empty;
				PlayerCodeToText();
				ComponentsActivation(true);
			}
		} else if (m_winSoundName != string.Empty) {
			if (!SoundManager.Instance.IsSoundPlaying(m_winSoundName)) {
				m_winSoundName = string.Empty;
				Succeed();
			}
		} else {
			base.Update();
			switch (m_state) {
				case MGState.Play : {
					CheckComponents();
					break;
				}
			}
		}
	}
}
