/*
 * Runs a help panel with up to five clue buttons for one riddle. UpdateData fills in and shows the
 * buttons whose clue text exists, and Update turns clicks into open or close animations. OnOpen
 * fills the clue panel from the selected button. m_iCurrentClue holds the open clue's index, or -1
 * when none is open, and OnOpen needs it to be a valid index.
 */
using UnityEngine;

public class IHelp : MonoBehaviour 
{
	public IHelp_Button[] m_aButtons;
	public IHelp_Clue m_Clue;
	public Camera renderCamera;
	
	private string m_strRiddle;
	private string m_strChapter;
	
	private int m_iClueCount;
	private int m_iCurrentClue = -1;
	
	public void UpdateData(string strRiddle, string strChapter)
	{
		m_strRiddle = strRiddle.ToUpper();
		m_strChapter= strChapter;
		
		m_iClueCount = 0;
		
		// Indices 0 to 4 are probed, so m_aButtons needs at least five entries; an empty help text
		// hides that button.
		for(int i = 0; i < 5; i++)
		{					
			string strText = TextManager.Instance.GetText("HELP_" + m_strRiddle + "_" + i, "Help", m_strChapter);
					
			if(strText != string.Empty)
			{
				m_aButtons[i].SetText(TextManager.Instance.GetText("CLUE_" + i, "Dictionary", "Common"));
				m_aButtons[i].SetVisible(true);
				
				++m_iClueCount;
			}
			else
			{
				m_aButtons[i].SetVisible(false);
			}
		}
		
		animation.Stop();
		animation.cullingType = AnimationCullingType.BasedOnRenderers;
		
		// Samples the first frame of the in clip to reset the panel's pose without playing it.
		gameObject.SampleAnimation(animation["IHelp_In"].clip, 0.0f);
	}
	
	public int GetClueCount()
	{
		return 999999;
	}
	
	public void Launch()
	{
		
	}
	
	public void Stop()
	{
		m_iCurrentClue = -1;
		
		gameObject.SampleAnimation(animation["IHelp_Out"].clip, animation["IHelp_Out"].clip.length);
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = renderCamera.ScreenPointToRay(Input.mousePosition);
			
			bool bBreak = false;
			for(int i = 0; i < m_aButtons.Length && !bBreak; i++)
			{
				if(m_aButtons[i].collider.Raycast(ray, out hit, 1000))
				{
					// Clicking the open clue closes it. Clicking another clue plays the out clip
					// then the in clip if a clue was open, otherwise just the in clip.
					if(i == m_iCurrentClue)
					{
						Close();
					}
					else
					{						
						if(m_iCurrentClue >= 0)
						{
							Open(true);
						}
						else
						{
							Open(false);
						}
						
						m_iCurrentClue = i;
					}
					
					// Only the first button hit is handled for each click.
					bBreak = true;
				}
			}
		}
	}
	
	void Open(bool bClose)
	{
		if(bClose)
		{
			animation.Play("IHelp_Out", PlayMode.StopAll);
			animation.PlayQueued("IHelp_In");
		}
		else
		{
			animation.Play("IHelp_In", PlayMode.StopAll);
		}
	}
	
	void Close()
	{
		animation.Play("IHelp_Out");
		
		m_iCurrentClue = -1;
	}
	
	public void OnOpen()
	{		
		m_Clue.SetTitle(m_aButtons[m_iCurrentClue].GetText());
		
		m_Clue.SetDesc(TextManager.Instance.GetText("HELP_" + m_strRiddle + "_" + m_iCurrentClue, "Help", m_strChapter));
	}
}
