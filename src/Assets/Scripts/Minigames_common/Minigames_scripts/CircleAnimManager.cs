/*
 * Scrubs an animation clip by dragging around the object. Each move measures the signed angle
 * between the old and new pointer vectors from the object's screen position. It rotates the object
 * by that angle and adds it to m_totalRotation, which sets the clip's normalizedTime while speed
 * is 0. The piece becomes good once the absolute total reaches totalRotationNeeded, and a click
 * sound plays every soundTurnEachAngle degrees.
 */
using UnityEngine;

public class CircleAnimManager : AIsGoodManager
{
    #region Members
    public AnimationClip animationClip;
    public GameObject animGameObject;

    public float totalRotationNeeded;
    bool m_bTouching;
    public string soundTurnClick = null;
	public float soundTurnEachAngle;

    bool m_bGood;

    float m_totalRotation;

    Vector3 m_goPosition;
    Vector3 m_touchVector;
    Vector3 m_touchPosition;
	float m_soundAngleAdd;
	#endregion
	#region Function
    public override bool IsGood()
    {
        return m_bGood;
    }
	#endregion
	#region Monobehaviour Methods //Hier sind die gelisteten Methoden

	// Use this for initialization
	void Start ()
    {
        m_bTouching = m_bGood = false;
        m_totalRotation = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bTouchActive)
        {
            if (Input.GetMouseButtonDown(0))
            {
				m_soundAngleAdd = 0;
                if (isTouchingInsideCollider(Input.mousePosition))
                {
                    Vector3 goPosition = transform.position;
                    m_goPosition = usrCamera.WorldToScreenPoint(goPosition);
                    // Screen-space z is depth, so it is zeroed to keep the vectors in the screen
                    // plane.
                    m_goPosition.z = 0;

                    m_touchPosition = Input.mousePosition;
                    m_touchVector = m_touchPosition - m_goPosition;

                    m_bTouching = true;
                    
					
                    AnimationState state = animGameObject.animation[animationClip.name];
                    // Enabling the state lets the clip pose apply while the user drags.
                    state.enabled = true;
                }
            }
            else
            {
                if (m_bTouching)
                {
                    if (!Input.GetMouseButton(0))
                    {
                        AnimationState state = animGameObject.animation[animationClip.name];
                        state.enabled = false;
                        m_bTouching = false;
                    }
                    else
                    {
                        // Moves of 2 pixels or less are ignored, since 4 is the squared distance.
                        if ((Input.mousePosition - m_touchPosition).sqrMagnitude > 4.0f)
                        {
							AnimationState state = animGameObject.animation[animationClip.name];
                            m_touchPosition = Input.mousePosition;
                            Vector3 newTouchVector = m_touchPosition - m_goPosition;

                            float angle = Vector3.Angle(newTouchVector, m_touchVector);
                            // Vector3.Angle is unsigned (0 to 180), so the z sign of the cross
                            // product gives the direction, and drags in opposite directions cancel
                            // in the total.
                            if (Vector3.Cross(newTouchVector, m_touchVector).z < 0)
                            {
                                angle = -angle;
                            }

                            Vector3 rotation = Vector3.forward * angle;
                            
							if(soundTurnClick != null)
							{
								// Accumulates turning in either direction; the counter resets
								// after each click.
								m_soundAngleAdd += Mathf.Abs(angle);
								if(m_soundAngleAdd > soundTurnEachAngle)
								{
                            		SoundManager.Instance.PlaySound(soundTurnClick);
									m_soundAngleAdd = 0;
								}
							}

                            m_totalRotation += angle;
                            if (Mathf.Abs(m_totalRotation) >= Mathf.Abs(totalRotationNeeded))
                            {
                                // On success the drag ends and the state is disabled; m_bGood
                                // stays true after that.
                                state.enabled = false;
                                m_bGood = true;
                                m_bTouching = false;
                            }

                            gameObject.transform.Rotate(rotation);
                            // Example: with 360 needed, a total of 90 shows the clip at 0.25.
                            // Clamp01 keeps a total on the wrong side at 0.
                            state.normalizedTime = Mathf.Clamp01(m_totalRotation / totalRotationNeeded);
                            state.speed = 0;
                            state.weight = 1f;

                            m_touchVector = newTouchVector;
                        }
                    }
                }
            }
        }
    }
	#endregion
}
