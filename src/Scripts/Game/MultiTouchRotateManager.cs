/*
 * Rotates its object by vRotation on each tap inside its collider, animating over fRotationTime
 * seconds with touch blocked meanwhile, and reports good when the tap count modulo iTouchCount
 * equals iTouchToWin.
 */
using UnityEngine;

public class MultiTouchRotateManager : AIsGoodManager {
	private bool m_bIsGood;
	public Vector3 vRotation;
	public int iTouchToWin;
	public int iTouchCount;
	
	public string strSound;
	
	private bool bAnim;
	public float fRotationTime = 1.0f;

	private int iTouch;
	
	private Vector3 vLerpStart,vLerpStop;
	private float fLerpStartTime;

	// Use this for initialization
	void Start () {
		m_bIsGood = false;
		iTouch = 0;
	}

	public override bool IsGood() {
		return m_bIsGood;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (bAnim)
		{
			float progress = Time.time - fLerpStartTime;
			
			transform.localRotation = Quaternion.Euler(Vector3.Lerp(vLerpStart,vLerpStop,progress/fRotationTime));
			
			if (progress > fRotationTime)
			{
				bAnim = false;
				m_bTouchActive = true;
				// Checked only when an animation ends; with iTouchCount 4 and iTouchToWin 1, taps
				// 1, 5 and 9 count as good.
				m_bIsGood = (iTouch%iTouchCount == iTouchToWin);
			}
		}
		
		if (m_bTouchActive && Input.GetMouseButtonDown(0)) {
			Vector3 touchPosition = Input.mousePosition;
			
			if (isTouchingInsideCollider (touchPosition)) {
				SoundManager.Instance.PlaySound(strSound, false);

				// Starting from the current angles lets successive taps accumulate.
				vLerpStart = transform.localRotation.eulerAngles;
				vLerpStop = transform.localRotation.eulerAngles + vRotation;
				bAnim = true;
				m_bTouchActive = false;
				fLerpStartTime = Time.time;
				iTouch++;
			}
		}
	}
}
