/*
 * Rotates a wheel about rotationAxe while the mouse drags from inside its collider, then snaps it
 * to the nearest angle in availableRotations. Update turns horizontal or vertical pointer movement
 * into rotation. On release, CheckCurrentRotation picks the nearest index and sets up a lerp that
 * Update plays over snapDuration. IsGood compares that index with goodRotation.
 */
using UnityEngine;

public class WheelManager : AIsGoodManager
{
	public bool isHorizontal = true;
	public float speed = 2f;
	public float[] availableRotations = new float[] { 0f, 36f, 72f, 108f, 144f, 180f, 216f, 252f, 288f, 324f };
	
	public bool snapOnRelease = true;
	public float snapDuration = 0.1f;
	
	public Vector3 rotationAxe;
	
	private float m_speed;
	
	public int goodRotation;
	
	public string clickSound;
	
	private int m_soundLastRotation = -1;
	
	private Vector3? touchPosition = null;
	private int currentRotation;
	private float rotationLerp;
	
	private Vector3 startRotation;
	private Vector3 endRotation;
	// Use this for initialization
	void Start () {
		touchPosition = null;
		CheckCurrentRotation();
		m_soundLastRotation = currentRotation;
		
		m_speed = speed;
		// Drag speed is scaled by 72 over the screen DPI, so at 144 dpi it is halved. A DPI of 0
		// leaves the speed unchanged.
		if (Screen.dpi > 0)
		{
			m_speed *= 72 / Screen.dpi;
		}
	}
	
	protected int GetCurrentRotation()
	{
		int count = availableRotations.Length;
		int currentIndex = -1;
		float bestDistance = Mathf.Infinity;
		Vector3 current = gameObject.transform.rotation.eulerAngles;
		float rot = current.x;
		if (rotationAxe.y != 0)
		{
			rot = current.y;
		}
		else if (rotationAxe.z != 0)
		{
			rot = current.z;
		}
		// Each angle is compared both directly and one turn lower to handle wrap. At 350 degrees,
		// index 0 is 10 away while 324 is 26 away, so index 0 wins. Returns -1 only for an empty
		// list.
		for (int i = 0; i < count; i++)
		{
			float distanceAngle = Mathf.Min(Mathf.Abs(rot - availableRotations[i]), Mathf.Abs(rot - 360 - availableRotations[i]));
			if (bestDistance > distanceAngle)
			{
				bestDistance = distanceAngle;
				currentIndex = i;
			}
		}
		return currentIndex;
	}
	
	protected void CheckCurrentRotation()
	{
		int current = GetCurrentRotation();
		
		Vector3 rot = gameObject.transform.rotation.eulerAngles;
		if (current >= 0 && snapOnRelease)
		{
			rotationLerp = 1;
			startRotation = rot;
			
			float angle = rotationAxe.y != 0 ? rot.y : (rotationAxe.z != 0 ? rot.z : rot.x);
			// When the wrapped distance is smaller, the start angle moves down by 360 so the snap
			// takes the short way: 350 becomes -10 and lerps to 0.
			if (Mathf.Abs(angle - availableRotations[current]) > Mathf.Abs(angle - 360 - availableRotations[current]))
			{
				if (rotationAxe.y != 0)
				{
					startRotation.y -= 360;
				}
				else if (rotationAxe.z != 0)
				{
					startRotation.z -= 360;
				}
				else if (rotationAxe.x != 0)
				{
					startRotation.x -= 360;
				}
			}
			endRotation = rotationAxe * availableRotations[current];
			// Components off the rotation axis keep their start values, so only the axis angle
			// animates.
			if (rotationAxe.x == 0)
			{
				endRotation.x = startRotation.x;
			}
			if (rotationAxe.y == 0)
			{
				endRotation.y = startRotation.y;
			}
			if (rotationAxe.z == 0)
			{
				endRotation.z = startRotation.z;
			}
		}
		currentRotation = current;
	}
	
	public override bool IsGood()
	{
		return currentRotation == goodRotation;
	}
	
	// Update is called once per frame
	void Update () {
		if (rotationLerp > 0)
		{
			// rotationLerp counts down from 1. With snapDuration 0.1 and 0.02 s frames the snap
			// takes five frames, and Vector3.Lerp clamps the last overshoot.
			rotationLerp -= Time.deltaTime / snapDuration;
			Quaternion endRot = gameObject.transform.rotation;
			endRot.eulerAngles = Vector3.Lerp(startRotation, endRotation, (1 - rotationLerp));
			gameObject.transform.rotation = endRot;
		}
		
		if (m_bTouchActive)
		{
			if (Input.GetMouseButtonDown(0)) 
			{
				if (isTouchingInsideCollider(Input.mousePosition))
				{
					touchPosition = Input.mousePosition;
				}
			}
			else if (touchPosition != null)
			{
				if (!Input.GetMouseButton(0))
				{
					CheckCurrentRotation();
					touchPosition = null;
				}
				else
				{
					Vector3 pos = Input.mousePosition;
					float dist = (isHorizontal ? pos.x - touchPosition.Value.x : pos.y - touchPosition.Value.y);
					if (dist != 0)
					{
						gameObject.transform.Rotate(rotationAxe * dist * m_speed);
						touchPosition = pos;
					}
					
					if (clickSound != null)
					{
						// This local shadows the field, so the sound check does not change what
						// IsGood sees; that only updates on release.
						int currentRotation = GetCurrentRotation();
						if (m_soundLastRotation != currentRotation)
						{
							m_soundLastRotation = currentRotation;
							Singleton<SoundManager>.Instance.PlaySound(clickSound);
						}
					}
				}
			}
		}
	}
}
