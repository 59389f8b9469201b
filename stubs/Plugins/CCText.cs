// Stand-in for the CCText text box of an outside asset package (not its code): a text wrapped at
// Width with every character Width unit wide, so LineCount follows the text and the width.
using UnityEngine;

public class CCText : MonoBehaviour
{
	public const float CHAR_WIDTH = 1.0f;

	private string m_strText = string.Empty;
	private Color m_Color = Color.white;
	public float m_fWidth = 40.0f;

	public string Text
	{
		get { return m_strText; }
		set { m_strText = value ?? string.Empty; }
	}
	public Color Color
	{
		set
		{
			m_Color = value;
			if (renderer != null)
				renderer.material.color = value;
		}
	}
	public float Width
	{
		get { return m_fWidth; }
		set { m_fWidth = value; }
	}
	public int Length
	{
		get { return m_strText.Length; }
	}
	// Each written line takes as many lines as its characters need at this width
	public int LineCount
	{
		get
		{
			int perLine = System.Math.Max(1, (int)(m_fWidth / CHAR_WIDTH));
			int lines = 0;
			foreach (string line in m_strText.Split('\n'))
				lines += System.Math.Max(1, (line.Length + perLine - 1) / perLine);
			return lines;
		}
	}
}
