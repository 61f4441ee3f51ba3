/*
 * Sets up the main menu panel. On show it refreshes the remove-ads button from the purchase state,
 * updates the banner, starts the menu music and the engine, and unblocks mouse input. On hide it
 * stops listening for purchase updates and blocks input again. The mode buttons hide this panel
 * and pass control to MenuGUIController.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIMenuFirstPanel : FUGUIBasePanel
{
    public GameObject removeAdsButton;

    public FGameModePlaylistManager menuMusicPlaylist;

    public HumanEngine humanEngine;

    public override void ShowPanel()
    {
        // The steps below run even when the base call returns early because the panel is already
        // fully shown.
        base.ShowPanel();
        // Removing the handler before adding it leaves one subscription at most when ShowPanel
        // runs repeatedly.
        GameController.inAppUpdate -= InAppUpdate;
        GameController.inAppUpdate += InAppUpdate;
        InAppUpdate();
        GameController.instance.UpdateBanner();

        menuMusicPlaylist.Play();

        humanEngine.ToggleEngine(true);
        MenuGUIController.instance.humanEngine.blockMouseInput = false;
    
   }

    public override void HidePanel()
    {
        base.HidePanel();
        GameController.inAppUpdate -= InAppUpdate;
        MenuGUIController.instance.humanEngine.blockMouseInput = true;
    }

    public void RemoveAdsButton()
    {
        MenuGUIController.instance.purchasePanel.Show(GameController.instance.removeAdsInApp, null);
    }

    void InAppUpdate()
    {
        // The button is hidden once the remove-ads purchase is found and shown again otherwise.
        if (GameController.instance.removeAdsInApp.CheckPurchase())
        {
            removeAdsButton.SetActive(false);
        }
        else
        {
            removeAdsButton.SetActive(true);
        }
    }

    public void ButtonGolfCourse()
    {
        HidePanel();
        MenuGUIController.instance.ShowGolfCourseSelectionPanel();


    }

    public void ButtonDarts()
    {
        HidePanel();
        MenuGUIController.instance.DartsGameModeSelected();
    }

    public void ButtonToss()
    {
        HidePanel();
        MenuGUIController.instance.KnightTossGameModeSelected();
    }

    public void ButtonStory()
    {
        // The story panel opens without hiding this one, unlike the other buttons.
        MenuGUIController.instance.storyPanel.ShowPanel();
    }
}
