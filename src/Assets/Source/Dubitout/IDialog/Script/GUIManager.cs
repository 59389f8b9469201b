/*
 * Scales GUI drawn for the 1280x720 reference layout to the real screen through GUI.matrix.
 * BeginGUI installs the scaling matrix and EndGUI resets it to identity, so calls are meant to
 * come in pairs around GUI drawing. The static helpers draw solid rectangles with one shared
 * one-pixel texture.
 */
using System;
using UnityEngine;

public class GUIManager : Singleton<GUIManager>
{
    private const int originalWidth = 1280;  // define here the original resolution
    private const int originalHeight = 720; // you used to create the GUI contents 
	
	public int OriginalWidth
	{	get { return originalWidth; }
	}
	
	public int OriginalHeight
	{	get { return originalHeight; }
	}
	
    private float rx;
    private float ry;

    public float RX
	{	get {return rx;}
	}
	public float RY
	{	get {return ry;}
	}
	
    private static Texture2D _staticRectTexture;
    private static GUIStyle _staticRectStyle;
	
	public GUIManager()
    {
    }

    /// <summary>
    /// A dpi of 0 means Unity could not report it, so the size is returned unchanged; otherwise 12
    /// at 144 dpi gives 24.
    /// </summary>
    public int ConvertSizeToPx(int sizeFor72Dpi)
    {

        // Convert size in dp
        float dpi = Screen.dpi;
        if (dpi==0)
            return sizeFor72Dpi;

        return Mathf.FloorToInt(sizeFor72Dpi * dpi / 72);
    }

	public void BeginGUI ()
	{
        GUI.matrix = GetMatrix();
	}
	
	/// <summary>
	/// Each call also updates rx and ry, so RX and RY return the values from the most recent call.
	/// </summary>
	public Matrix4x4 GetMatrix()
	{
		rx = (float)Screen.width / (float)originalWidth;
		ry = (float)Screen.height / (float)originalHeight;
        Vector3 offset = Vector3.zero;
		ry = rx; //Maintien ratio
		// The scale follows the width only and the content is centred vertically: a 1920x1200
		// screen gives a scale of 1.5, a scaled height of 1080 and an offset of 60.
		offset.y = ((float)Screen.height - ((float)originalHeight*ry)) / 2;
        return Matrix4x4.TRS(offset, Quaternion.identity, new Vector3(rx, ry, 1));
	}
	
	public void EndGUI ()
	{
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, Vector3.one);
	}


    /// <summary>
    /// The texture and style are shared by every call and recoloured each time, so a rectangle
    /// takes the colour passed to its own call.
    /// </summary>
    private static void prepareBox(Color color)
    {
        // Create once
        if (_staticRectTexture == null)
            _staticRectTexture = new Texture2D(1, 1);

        if (_staticRectStyle == null)
            _staticRectStyle = new GUIStyle();

        // Set style
        _staticRectTexture.SetPixel(0, 0, color);
        _staticRectTexture.Apply();
        _staticRectStyle.normal.background = _staticRectTexture;
    }

    public static void GUIDrawRect(Rect position, Color color)
    {
        prepareBox(color);
        // Draw the specified rectangle
        GUI.Box(position, GUIContent.none, _staticRectStyle);
    }
}
