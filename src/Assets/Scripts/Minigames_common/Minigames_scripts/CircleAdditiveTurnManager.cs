/*
 * Variant of CircleTurnManager that adds each turn into totalRotation and checks the sum against
 * goodRotation within accuracy. A wrong result plays falseSound, shows falseGameObject, disables
 * touch and turns the object back to zero over half a second.
 */
using UnityEngine;

public class CircleAdditiveTurnManager : CircleTurnManager
{
    private static readonly float RETURN_TIME = 0.5f;

    public float returnSpeed;
    public GameObject goodGameObject;
    public GameObject falseGameObject;
    public string falseSound;

	// Use this for initialization
	public override void Start () {
        base.Start();

        totalRotation = 0.0f;

        if (goodGameObject != null)
        {
            goodGameObject.SetActive(false);
        }
        if (falseGameObject != null)
        {
            falseGameObject.SetActive(false);
        }
	}
	

    public void ReturnToZero()
    {
        SoundManager.Instance.PlaySound(falseSound);
        if (falseGameObject != null)
            falseGameObject.SetActive(true);
        m_bTouchActive = false;
        m_returningTime = RETURN_TIME;
        // Saves the current z angle, which Unity reports in the range 0 to 360.
        m_returningInitialRotation = gameObject.transform.rotation.eulerAngles.z;
    }
    private float m_returningInitialRotation;
    private float m_returningTime;
    private float totalRotation;

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (m_returningTime > 0)
        {
            m_returningTime -= Time.deltaTime;
            if (m_returningTime <= 0)
            {
                m_returningTime = 0;
                totalRotation = 0.0f;
                if (falseGameObject != null)
                    falseGameObject.SetActive(false);
                m_bTouchActive = true;
                // At the end of the return, the rotation is snapped to zero, the sum is reset and
                // touch is enabled again.
                gameObject.transform.eulerAngles = Vector3.zero;
            }
            else
            {
                // Moves toward 360 or 0, whichever is nearer, as the remaining time drops from 0.5
                // to 0. From 300 degrees with 0.25 s left this gives Lerp(360, 300, 0.5) = 330.
                gameObject.transform.eulerAngles = Vector3.forward * Mathf.Lerp(m_returningInitialRotation > 180.0f ? 360.0f : 0, m_returningInitialRotation, (m_returningTime / RETURN_TIME));
            }
        }
    }

    protected override void AddRotation(float angle)
    {
        totalRotation += angle;
    }

    protected override bool IsRotationGood()
    {
        // Example: goodRotation 90, accuracy 5 and a total of 93 give a difference of 3, which
        // succeeds.
        return Mathf.Abs(totalRotation - this.goodRotation) < accuracy;
    }

    protected override void CheckIsGood()
    {
        this.m_bGood = IsRotationGood();
        if (goodGameObject != null)
            goodGameObject.SetActive(m_bGood);
        if ( !m_bGood )
        {
            ReturnToZero();
        }
    }
}
