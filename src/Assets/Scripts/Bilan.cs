/*
 * Draws a results screen listing numbered questions grouped into parts, each marked pass or fail
 * from a bitmask, followed by the overall success percentage. Questions are numbered continuously
 * across parts, so bit n-1 of result belongs to question n no matter which part shows it. OnEnable
 * records the time the screen appears, and a mouse click after two seconds disables the component.
 */
using UnityEngine;

public class Bilan : MonoBehaviour
{
	public Texture back;
	public Rect backRect;
	
	public Texture resultOkTexture;
	public Rect resultOkRect;
	
	public Texture resultNokTexture;
	public Rect resultNokRect;
	
	public Texture partTexture;
	public Rect[] partTextureRect;
	public Rect[] partRect;
	/// <summary>
	/// Number of questions in each part, indexed like partRect and partTextureRect; all three
	/// arrays must have at least partRect.Length entries.
	/// </summary>
	public int[] partLength;
	
	public GUIStyle textStyle;
	
	public GUIStyle bilanTextStyle;
	public Rect bilanTextRect;
	
	public GUIStyle bilanResultTextStyle;
	public Rect bilanResultTextRect;

	private string questionString;
	private string bilanString;
	
	/// <summary>
	/// Bit i set means question i+1 failed, so 0 is all passed and 5 (binary 101) fails questions 1
	/// and 3; being an int, only questions 1 to 32 have their own bit.
	/// </summary>
	public int result = 0;
	
	private float	time;
	
	private void SetText()
	{
		questionString	= "Question";
		bilanString		= "Bilan";
	}
	
	private void Start()
	{
		SetText();
	}
	
	private void OnEnable()
	{
		// Reset on every enable so the two-second click guard in OnGUI counts from each time the
		// screen is shown.
		time = Time.time;
	}
	
	private void Update ()
	{
	}
	
	public void OnGUI()
	{
		Singleton<GUIManager>.Instance.BeginGUI();
		{
			GUI.DrawTexture(backRect, back);
			GUILayout.BeginArea(backRect);
			GUIContent gui = new GUIContent();
			// Starts at 1 and is shared by all parts, so after the loops it is the total question
			// count plus one.
			int count = 1;
			int countFailed = 0;
			{
				int partCountMax = partRect.Length;
				bool questionIsFailed = false;
				
				// Parcourt des types de parties
				for(int partCount = 0; partCount < partCountMax; ++partCount)
				{
					GUI.DrawTexture(partTextureRect[partCount], partTexture);
					GUILayout.BeginArea(partRect[partCount]);
					{
						GUILayout.BeginVertical(GUILayout.ExpandWidth(true));
						{
							// Parcourt des questions d'une partie
							for(int questionCount = 0; questionCount < partLength[partCount]; ++questionCount)
							{
								// Pads numbers below 10 with a zero, giving "Question 07" but
								// "Question 12".
								string question = questionString + " " + (count<10 ? "0" + count : "" + count);
								questionIsFailed = ((result & (1 << (count-1))) != 0);
								if (questionIsFailed == true)
									countFailed++;
								count++;
								GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
								{
									GUILayout.Label(question, textStyle);
									gui.image = questionIsFailed ? resultNokTexture : resultOkTexture;
									GUILayout.Label(gui);
								}
								GUILayout.EndHorizontal();
							}
						}
						GUILayout.EndVertical();
					}
					GUILayout.EndArea();
				}
			}
			GUILayout.EndArea();
			
			GUI.Label(bilanTextRect, bilanString, bilanTextStyle);
			// Integer division truncates: 3 questions with 2 failed gives count 4 and 100 - 200/3
			// = 100 - 66 = 34; with no questions at all it shows 100.
			float percent = count > 1 ? 100 - ((countFailed*100)/(count - 1)) : 100;
			GUI.Label(bilanResultTextRect, percent + "%", bilanResultTextStyle);
		}
		Singleton<GUIManager>.Instance.EndGUI();
				
		// The two-second delay keeps a click made just as the screen appears from closing it at
		// once.
		if (Time.time - time > 2.0f && Input.GetMouseButtonDown(0))
		{
			this.enabled = false;
		}
	}
}
