using UnityEngine;

// La caméra qui montre le niveau rendu dans une texture (pause, mini-jeux) : la texture est posée sur mMaterial
public class CameraLevel : MonoBehaviour
{
	public Material mMaterial = null;
	public Rect screenRect;
	
	private RenderTexture m_renderTexture = null;
	
	public RenderTexture renderTexture
	{
		get { return m_renderTexture; }
		set
		{
			m_renderTexture = value;
			if (mMaterial != null)
				mMaterial.mainTexture = value;
		}
	}
	
	public void SetFOV(float fFOV)
	{
		camera.fieldOfView = fFOV;
	}
	
	public void SetSize(float fSize)
	{
		camera.orthographicSize = fSize;
	}
}
