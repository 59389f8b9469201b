/*
 * Becomes good on the first tap inside its collider while touch is active, hiding toHideGO;
 * nothing in this class sets it back.
 */
using UnityEngine;

public class SimpleTouchManager : AIsGoodManager {
	public GameObject toHideGO;
	private bool m_bIsGood;

	// Use this for initialization
	void Start () {
		m_bIsGood = false;
	}

	public override bool IsGood() {
		return m_bIsGood;
	}

	void Update () {
		if (m_bTouchActive && Input.GetMouseButtonDown(0)) {
			Vector3 touchPosition = Input.mousePosition;
			
			if (isTouchingInsideCollider (touchPosition)) {
				toHideGO.SetActive(false);
				m_bIsGood = true;
			}
		}
	}
}
