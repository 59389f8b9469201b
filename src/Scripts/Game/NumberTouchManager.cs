/*
 * A digit that cycles from 0 to 9 on each tap inside the collider, shown in textMesh, and is good
 * while it equals answer; Reset restarts from 0 with a new answer parsed from a string.
 */
using UnityEngine;

public class NumberTouchManager : AIsGoodManager {
	private bool m_bIsGood;
	public string strSound;
	public TextMesh textMesh;
	public int answer;
	
	private int iTouch;

	// Use this for initialization
	void Start () {
		iTouch = 0;
		m_bIsGood = (answer == iTouch);
	}

	public override bool IsGood() {
		return m_bIsGood;
	}

	public void Reset(string strAnswer)
	{
		iTouch = 0;
		textMesh.text = "0";
		answer = int.Parse(strAnswer);
		m_bIsGood = (answer == iTouch);
	}

	void Update () {
		if (m_bTouchActive && Input.GetMouseButtonDown(0)) {
			Vector3 touchPosition = Input.mousePosition;
			
			if (isTouchingInsideCollider (touchPosition)) {
				SoundManager.Instance.PlaySound(strSound, false);
				// After 9 the digit wraps back to 0.
				iTouch = (iTouch + 1)%10;
				m_bIsGood = (answer == iTouch);
				textMesh.text = iTouch + "";
			}
		}
	}
}
