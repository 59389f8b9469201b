/*
 * A two-state switch toggled by a press and a release both inside its collider, showing the
 * matching switch and feedback objects; it is good when its state equals goodActivation.
 */
using UnityEngine;

public class SwitchManager : AIsGoodManager {
	public GameObject activeSwitchPosition;
	public GameObject inactiveSwitchPosition;
	public GameObject activeFeedbackObject;
	public GameObject inactiveFeedbackObject;
	public bool isUpByDefault;
	public bool goodActivation;
	public string switchSound;
	
	private bool m_bActive;
	private bool m_bTouching;

	// Use this for initialization
	void Start () {
		// isUpByDefault sets the starting state, and the objects are shown to match it at once.
		m_bActive = isUpByDefault;
		m_bTouching = false;
		ActiveObjects();
	}
	
	// Update is called once per frame
	void Update () {
		if (m_bTouchActive) {
			if (Input.GetMouseButtonDown(0)) {
				Vector3 touchPosition = Input.mousePosition;
				
				if (isTouchingInsideCollider (touchPosition)) {
					// The press is remembered so the release can be checked; a release outside the
					// collider only ends the press without toggling.
					m_bTouching = true;
				}
			} else if (m_bTouching) {
				if (Input.GetMouseButtonUp(0)) {
					m_bTouching = false;
					Vector3 touchPosition = Input.mousePosition;
					
					if (isTouchingInsideCollider (touchPosition)) {
						SoundManager.Instance.PlaySound(switchSound, false);
						SwitchPosition();
					}
				}
			}
		}
	}
	
	private void ActiveObjects() {
		activeSwitchPosition.SetActive(m_bActive);
		inactiveSwitchPosition.SetActive(!m_bActive);
		activeFeedbackObject.SetActive(m_bActive);
		inactiveFeedbackObject.SetActive(!m_bActive);
	}
	
	private void SwitchPosition() {
		m_bActive = !m_bActive;
		ActiveObjects();
	}

	public override bool IsGood() {
		return m_bActive == goodActivation;
	}
}
