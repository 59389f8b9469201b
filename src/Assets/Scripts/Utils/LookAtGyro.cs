/*
 * Moves this object's local position in the x/y plane from gyroscope rotation rate or a
 * mouse/touch drag, clamps it to a box around a base position, and turns it to face the target
 * each frame while active. Update applies gyro motion only when no drag or return animation is
 * running, then handles the drag, then clamps and calls LookAt. Releasing after a real drag starts
 * a timed interpolation back to the base position.
 */
using UnityEngine;

[ExecuteInEditMode()]  

public class LookAtGyro : MonoBehaviour {
	public int iSensitivity = 1;
	public Vector3 up;
	public Transform target;
	/// <summary>
	/// Margins around initPosition used by constraintTransform: index 0 is how far x may go below
	/// it, 1 above it, 2 how far y may go below it, 3 above it.
	/// </summary>
	public Vector4 arrayContraint = new Vector4 ( 5.0f, 5.0f, 5.0f, 5.0f );
	
	private float deltaX;
	private float deltaY;
	private Vector3 initPosition;
	private Vector3 initPositionFinger;
	private Vector3 lastMousePosition;
	private bool isFingering;
	private bool isExtro;
	private bool hasMoved;
	private float tBeginExtro;
	private float tExtro = 1.0f;
	private Vector3 endPosition;
	/// <summary>
	/// Screen pixels per local unit during a drag, so a 250-pixel drag moves 2.5 units.
	/// </summary>
	private float mRatio = 100.0f;
	
	private bool m_bActive = false;
	private bool m_bGyroActive = true;
	private bool isGyroMoved = false;
	
	public bool IsGyroHasMoved {
		get {
			return isGyroMoved;
		}
	}
	
	public void Reset ( Vector3 v )
	{
		initPosition = v;
	}
	void Start ()
	{
		Input.multiTouchEnabled = false;
		Input.gyro.enabled = true;
		initPosition = transform.localPosition;
	}
	
	public bool IsActive()
	{
		return m_bActive;
	}
	public void SetActive(bool bActive)
	{
		m_bActive = bActive;
	}
	
	bool isGyro()
	{
		return Input.gyro.enabled && m_bGyroActive;
	}
	
	public void SetGyroActive(bool bActive)
	{
		m_bGyroActive = bActive;
	}
	
	public bool IsGyroActive()
	{
		return m_bGyroActive;
	}
	
	
	void Update() 
	{
		if(!m_bActive)
			return;
		
		if(!isFingering&&!isExtro&&isGyro()){
			updateGyro();
		}
		
		updateFinger();
		
		constraintTransform();
		transform.LookAt(target.transform.position,up);
	}
	
	private void constraintTransform()
	{
		// Upper bounds are applied first, then lower ones, and z is pinned to initPosition.z; with
		// initPosition.x 0 and margins of 5, an x of 7 becomes 5.
		transform.localPosition = new Vector3(Mathf.Min(transform.localPosition.x,initPosition.x+arrayContraint[1]),Mathf.Min(transform.localPosition.y,initPosition.y+arrayContraint[3]),initPosition.z);
		transform.localPosition = new Vector3(Mathf.Max(transform.localPosition.x,initPosition.x-arrayContraint[0]),Mathf.Max(transform.localPosition.y,initPosition.y-arrayContraint[2]),initPosition.z);
	}
	
	private void updateGyro()
	{
		transform.localPosition = getGyroVector();
	}
	
	private Vector3 getGyroVector()
	{
		if(!isFingering&&!isExtro){
			// Gyro y rotation moves the object along local x and x rotation along local y; rates
			// of 0.1 or less in magnitude are treated as zero, and a rate of 1.0 at sensitivity 1
			// shifts 0.2 per frame.
			if(Mathf.Abs(Input.gyro.rotationRate.y)>0.1f)
			{
				deltaY = Input.gyro.rotationRate.y*0.2f*iSensitivity;
			}else{
				deltaY = 0.0f;
			}
			
			if(Mathf.Abs(Input.gyro.rotationRate.x)>0.1f)
			{
				deltaX = Input.gyro.rotationRate.x*0.2f*iSensitivity;
			}else{
				deltaX = 0.0f;
			}
			
			return new Vector3(transform.localPosition.x+deltaY,transform.localPosition.y+deltaX,initPosition.z);
		}else{
			return initPosition;
		}
	}
	
	private Vector3 getBaseVector()
	{
		return initPosition;
	}
	
	private void updateFinger()
	{
		if(Input.GetMouseButtonUp(0)){
			lastMousePosition = Vector3.zero;
			isFingering = false;
			
			if(!hasMoved)
			{
				return;
			}
			
			// extro begin
			isExtro = true;
			tBeginExtro = Time.time;	
			endPosition = transform.localPosition;
			
			isGyroMoved = false;
		}
		
		if(isExtro){
			// k runs from 0 to 1 over tExtro seconds; after 0.5 s the position is halfway from
			// endPosition back to the base.
			float k = (Time.time-tBeginExtro)/tExtro;
			if(k>1){
				// extro end
				isExtro = false;
				isFingering = false;
				return;
			}
			transform.localPosition = Vector3.Lerp(endPosition,getBaseVector(),k);
		}
		
		if(Input.GetMouseButton(0)&&isFingering&&!isExtro){
			// Offsets are measured from the press point rather than the previous frame, so a
			// position is only set once the drag passes 0.1 units (10 pixels).
			float x = (lastMousePosition.x-Input.mousePosition.x)/mRatio;
			float y = (lastMousePosition.y-Input.mousePosition.y)/mRatio;
			if(x>0.1f||y>0.1f||x<-0.1f||(y<-0.1f&&!isGyroMoved)){
				isGyroMoved = true;
				hasMoved = true;
				transform.localPosition = new Vector3(x+initPositionFinger.x,y+initPositionFinger.y,initPositionFinger.z);
			}
		}	
		
		
		// The press is handled last, so the press frame records the start points without moving
		// the object.
		if(Input.GetMouseButtonDown(0)){
			isFingering = true;
			isExtro = false;
			hasMoved = false;
			initPositionFinger = transform.localPosition;
			lastMousePosition = Input.mousePosition;
			isGyroMoved = false;
		}
			
	}
}
