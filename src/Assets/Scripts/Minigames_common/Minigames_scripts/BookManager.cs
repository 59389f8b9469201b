/*
 * Shows one of the pages at a time and turns pages when the mouse is released over the nextPage or
 * prevPage collider, playing a turn sound each time. IsGood is always false, so the book never
 * reports completion.
 */
using UnityEngine;

public class BookManager : AIsGoodManager
{
    #region Members

    public Collider nextPage;
    public Collider prevPage;

    public string turnPageSoundRight;
    public string turnPageSoundLeft;

    public GameObject[] pages;

    private int m_page = 0;
	
	#endregion
	
	#region Monobehaviour Methods //Hier sind die gelisteten Methoden

	void Start ()
	{
        ShowCurrentPage();
	}

    private void ShowCurrentPage()
    {
        int pageCount = pages.Length;

        for (int i = 0; i != pageCount; ++i)
        {
            // Hides every page and disables its collider before showing the current one.
            pages[i].renderer.enabled = false;

            if (pages[i].collider != null)
            {
                pages[i].collider.enabled = false;
            }
        }

        pages[m_page].renderer.enabled = true;
        
        if (pages[m_page].collider != null)
        {
            pages[m_page].collider.enabled = true;
        }

        // Disabling the arrow at either end keeps m_page within 0 to Length-1: with three pages,
        // page 2 disables nextPage.
        nextPage.enabled = m_page < pageCount - 1;
        prevPage.enabled = m_page > 0;
    }
	
    public override bool IsGood()
    {
        return false;
    }

    void Update ()
	{
		if(m_bTouchActive && Input.GetMouseButtonUp(0))
        {
            Ray iRay = usrCamera.ScreenPointToRay(Input.mousePosition);

            if(nextPage.enabled && Utils.IsRayCast(iRay, nextPage))
            {
                SoundManager.Instance.PlaySound(turnPageSoundRight);
                ++m_page;
                ShowCurrentPage();
            }

            if (prevPage.enabled && Utils.IsRayCast(iRay, prevPage))
            {
                SoundManager.Instance.PlaySound(turnPageSoundLeft);

                --m_page;
                ShowCurrentPage();
            }
        }
	}
	#endregion
}
