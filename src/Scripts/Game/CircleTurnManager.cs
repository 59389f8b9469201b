/*
 * Lets the player rotate an object about its z axis by dragging around it, and records whether the
 * final angle lands on a target. Update tracks a press that starts within a ring around the object
 * and turns the object by the signed angle the pointer sweeps around its screen centre. Each step
 * also turns any linked transforms and rechecks linked CircleTurnManager components. It plays
 * click and target sounds and calls the AddRotation hook. m_bGood is set on release, and IsGood
 * reports it.
 */
using UnityEngine;

public class CircleTurnManager : AIsGoodManager {
	/*
	 * circle touchable
	 */
	public float goodRotation;
	public float initialeRotation;
	/*
	 * accuracy
	 */
	public float accuracy;
	/*
	 * Radius. On each side
	 */
	public float minLenght;
	public float maxLenght;
	public string goodRotationSound;
	public string soundTurnClick;
	public float soundTurnEachAngle;

	public Transform[] affectOtherTransform;
	public float[] affectOtherTransformRatio;

	private Vector3 m_goPosition;
	private Vector3 m_touchVector;
	private Vector3 m_touchPosition;
	/// <summary>
	/// True from a press that landed inside the ring until the button is released; only then does
	/// dragging rotate.
	/// </summary>
	private bool m_bTouching;

	public bool refuseReverse = true;

	protected bool m_bGood;
	private bool m_goodSoundPlayed;
	/// <summary>
	/// Degrees turned since the last click sound, kept as a remainder between clicks.
	/// </summary>
	private float m_soundAngleAdd;

	// Use this for initialization
	public virtual void Start () {
		m_bTouching = false;
		Vector3 r = Vector3.forward * initialeRotation;
		
		gameObject.transform.eulerAngles = r;
		m_bGood = false;
		
	}

	public override bool IsGood() {
		return m_bGood;
	}

	protected virtual bool IsRotationGood() {
		float alpha = gameObject.transform.rotation.eulerAngles.z;
		// eulerAngles.z lies in [0,360), so the ±360 terms handle wrap-around: goodRotation 5,
		// accuracy 10, alpha 358 gives |358-360-5| = 7 < 10, which counts as good.
		return Mathf.Abs(alpha - goodRotation) < accuracy || Mathf.Abs(alpha - 360 - goodRotation) < accuracy || Mathf.Abs(alpha + 360 - goodRotation) < accuracy;
	}

	protected virtual void CheckIsGood() {
		m_bGood = IsRotationGood();
	}

	protected virtual void AddRotation(float angle) {

	}
	
	// Update is called once per frame
	public virtual void Update () {
		if (m_bTouchActive) {
			if (Input.GetMouseButtonDown(0)) {
				m_soundAngleAdd = 0;
				Vector3 circlePosition = gameObject.transform.position;
				m_goPosition = usrCamera.WorldToScreenPoint(circlePosition);
				m_goPosition.z = 0;
				m_touchPosition = Input.mousePosition;
				m_touchVector = m_touchPosition - m_goPosition;
				
				float lenghtTouch = m_touchVector.magnitude;
				
				// The ring bounds are world lengths converted to screen pixels by projecting
				// points minLenght and then maxLenght above the centre on world y. The press is
				// accepted when deltaMin < length <= deltaMax.
				circlePosition.y += minLenght;
				float deltaMinLenght = Mathf.Abs(usrCamera.WorldToScreenPoint(circlePosition).y - m_goPosition.y);
				if (lenghtTouch > deltaMinLenght) {
					circlePosition.y += (maxLenght - minLenght);
					float deltaMaxLenght = Mathf.Abs(usrCamera.WorldToScreenPoint(circlePosition).y - m_goPosition.y);
					if (lenghtTouch <= deltaMaxLenght) {
						m_bTouching = true;
					}
				}
			} else if (m_bTouching) {
				if (!Input.GetMouseButton(0)) {
					CheckIsGood();
					m_bTouching = false;
				} else {
					// A squared distance of 4 means the pointer has to move more than 2 pixels
					// before an angle is measured.
					if ((Input.mousePosition-m_touchPosition).sqrMagnitude > 4) {
						// only if mouse move from -2 at least
						m_touchPosition = Input.mousePosition;
						Vector3 touchVectorNew = m_touchPosition - m_goPosition;
						//last angle angle to the rotation to achieve to align the touch to the circle
						float lastTouchAngle = Vector3.Angle(touchVectorNew, m_touchVector);
						
						// The angle is unsigned, so the cross product's z sets the sign: old (1,0)
						// and new (0,1) give z = -1, so the angle becomes -90.
						if (Vector3.Cross(touchVectorNew, m_touchVector).z < 0) {
							lastTouchAngle = -lastTouchAngle;
						}
						
						// When refuseReverse is set, negative sweeps are dropped. m_touchVector is
						// still updated below, so dragging back does not build up a pending
						// rotation.
						if ( !refuseReverse || !(lastTouchAngle < 0)) {
							Vector3 r = Vector3.forward * lastTouchAngle;
							
							gameObject.transform.Rotate(r);

							int nbAT = affectOtherTransform.Length;
							for ( int index = 0; index < nbAT; index++ ) {
								Transform t = affectOtherTransform[index];
								// Each linked transform turns by the same angle scaled by its
								// ratio, so the two arrays are expected to line up index by index.
								t.Rotate(r*affectOtherTransformRatio[index]);
								CircleTurnManager c = t.gameObject.GetComponent<CircleTurnManager>();
								if ( c != null ) {
									c.CheckIsGood();
								}
							}

							if (!string.IsNullOrEmpty(soundTurnClick)) {
								m_soundAngleAdd += Mathf.Abs(lastTouchAngle);
								if ( m_soundAngleAdd > soundTurnEachAngle ) {
									SoundManager.Instance.PlaySound(soundTurnClick, false);
									// With soundTurnEachAngle 15, sweeps of 10 and 10 reach 20,
									// which plays one click and keeps a remainder of 5.
									m_soundAngleAdd = m_soundAngleAdd % soundTurnEachAngle;
								}
							}
							AddRotation(lastTouchAngle);
							
							if (!string.IsNullOrEmpty(goodRotationSound)) {
								bool good_rot = IsRotationGood();
								
								// The target sound plays once when the angle enters the good
								// range, and is only re-armed after the angle leaves it again.
								if (!m_goodSoundPlayed) {
									if (good_rot) {
										SoundManager.Instance.PlaySound(goodRotationSound, false);
										m_goodSoundPlayed = true;
									}
								} else {
									if (!good_rot) {
										m_goodSoundPlayed = false;
									}
								}
							}
						
						
						}
						m_touchVector = touchVectorNew;
					}
				}
			}
		}
	}
}
