/*
 * Base for touchable minigame pieces: subclasses report completion through IsGood, and the touch
 * test rays from usrCamera against the object's own active, enabled collider.
 */
using UnityEngine;

public abstract class AIsGoodManager : MonoBehaviour
{

    public Camera usrCamera;

    protected bool m_bTouchActive = true;
    public void SetTouchActive(bool touchActive)
    {
        m_bTouchActive = touchActive;
    }

    public abstract bool IsGood();

    protected bool isTouchingInsideCollider(Vector3 position)
    {
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy || gameObject.collider == null || !gameObject.collider.enabled)
        {
            return false;
        }
        
        Ray iRay = usrCamera.ScreenPointToRay(position);
        return Utils.IsRayCast(iRay, gameObject.collider);
    }
}
