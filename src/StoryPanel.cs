/*
 * Multi-page story dialog that keeps actualPage within the pages array. Each page change tweens
 * the current page out and the new one in, in the direction of travel. At either end the index
 * stays put, so the same page is played out and in again. pages needs at least one entry, and
 * HidePanel expects ShowPanel to have set a current page.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StoryPanel : FUGUIBasePanel
{
	public StoryPanelPage[] pages;
	public int actualPage;
	
	StoryPanelPage currentPage;
	
	bool savedBlockMouseInput;
	
	public override void ShowPanel()
	{
		base.ShowPanel();
		
		actualPage = 0;
		DisplayPage();
		
		savedBlockMouseInput = MenuGUIController.instance.humanEngine.blockMouseInput;
		MenuGUIController.instance.humanEngine.blockMouseInput = true;
	}
	
	public override void HidePanel()
	{
		base.HidePanel();
		
		// HidePanel clears currentPage, so the later check in ClosePanel finds nothing to page
		// out.
		currentPage.PageOut();
		currentPage = null;
		MenuGUIController.instance.humanEngine.blockMouseInput = savedBlockMouseInput;
	}
	
	public void DisplayPage( float dir = 1 )
	{
		if( currentPage != null )
		{
			currentPage.PageOut(dir);
		}
		
		// A negative dir is passed through to both pages, so backward navigation plays the reverse
		// tweens.
		currentPage = pages[actualPage];
		currentPage.PageIn(dir);
	}
	
	public void NextPage()
	{
		actualPage++;
		if( actualPage >= pages.Length )
		{
			actualPage = pages.Length-1;
		}
		DisplayPage();
	}
	
	public void PreviousPage()
	{
		actualPage--;
		if( actualPage < 0 )
		{
			actualPage = 0;
		}
		DisplayPage(-1f);
	}
	
	public void ClosePanel()
	{
		HidePanel();
		MenuGUIController.instance.ShowFirstPanel();
		
		//hide the last page smoothly
		if( currentPage )
		{
			currentPage.PageOut();
		}
	}
}
