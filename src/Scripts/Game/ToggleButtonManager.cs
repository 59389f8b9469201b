/*
 * Toggles its state on a press inside its collider followed by a release, plays the sound for the
 * new state and shows its renderer only while active; it is good when the state equals
 * goodActivation.
 */
using UnityEngine;

public class ToggleButtonManager : AIsGoodManager {
	private bool m_bTouching;
	public bool isActiveByDefault;
	public bool goodActivation;
	private bool m_bActive;
	public string activeSoundName;
	public string inactiveSoundName;

	// Use this for initialization
	void Start () {
		m_bActive = isActiveByDefault;
		m_bTouching = false;
	}

	public override bool IsGood() {
		return m_bActive == goodActivation;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_bTouchActive) {
			Vector3 touchPosition = Input.mousePosition;
			if (Input.GetMouseButtonDown(0)) {
				if (isTouchingInsideCollider (touchPosition)) {
					m_bTouching = true;
				}
			} else if (m_bTouching) {
				if ( Input.GetMouseButtonUp(0)) {
					m_bTouching = false;
					m_bActive = !m_bActive;
					SoundManager.Instance.PlaySound(m_bActive ? activeSoundName : inactiveSoundName, false);
				} else if (!isTouchingInsideCollider (touchPosition)) {
					m_bTouching = false;
				}
			}
		}
		if (renderer != null) {
			renderer.enabled = m_bActive;
		}
	}
}
