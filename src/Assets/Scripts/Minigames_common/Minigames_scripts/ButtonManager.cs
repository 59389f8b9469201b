/*
 * Treats the object as a press-and-release button. A press inside the collider starts a touch,
 * dragging out cancels it, and release while touching plays soundName and sets m_bIsGood, which
 * stays set until Treated clears it. The renderer is visible only while the button is held.
 */
using UnityEngine;

public class ButtonManager : AIsGoodManager
{
	bool m_bIsGood = false;
	private bool m_bTouching = false;

    #region Members
    public string value;

    public string soundName;
    #endregion

	#region Monobehaviour Methods //Hier sind die gelisteten Methoden
	
	void Start ()
	{
        if (renderer != null)
        {
		    renderer.enabled = false;
        }
		m_bIsGood = m_bTouching = false;
	}

    public override bool IsGood()
    {
        return m_bIsGood;
    }
	
	public void Treated()
	{
		m_bIsGood = false;
	}

	void Update ()
	{
        if (m_bTouchActive)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (isTouchingInsideCollider(Input.mousePosition))
                {
                    m_bTouching = true;
                }
            }
            else if (m_bTouching)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    SoundManager.Instance.PlaySound(soundName);

                    m_bTouching = false;
                    m_bIsGood = true;
                }
                else
                {
                    // Leaving the collider while the button is held cancels the press.
                    if (!isTouchingInsideCollider(Input.mousePosition))
                    {
                        m_bTouching = false;
                    }
                }
            }
        }

        if (renderer != null)
        {
            renderer.enabled = m_bTouching;
        }
	}
	#endregion
}
