/*
 * Acts as the menu-side GUI controller and publishes itself through a static instance for the
 * lifetime of the object. One second after Start it shows the story panel during early launches
 * and then the first panel, which also resets the camera and unloads the current level. Its Show
 * methods forward to the individual panels, passing level lists taken from GameController. When
 * ads are shown it also sizes the ad banner.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MenuGUIController : GUIController
{
	public static MenuGUIController instance;
	
	public GolfCoursePanel golfCoursePanel;
	public GolfCourseSelectionPanel golfCourseSelectPanel;
	public FGUIMenuLevelSelectPanel levelSelectPanel;
	public FUGUIBasePanel firstPanel;
	public DartsPlayerSelectPanel dartsPlayerSelectPanel;
	public DartsLevelSelectPanel dartsLevelSelectPanel;
	public KnightTossLevelSelect knightTossLevelSelectPanel;
	public HumanEngine humanEngine;
	public FGUINewsPanel newsPanel;	
	public SettingsPanel settingsPanel;
	public FGUIPurchaseWindow purchasePanel;	
	public FGUILoadingPanel generalStatusPanel;
	public FUGUIBasePanel adsLoadingPanel;	
	public FUGUIAcceptWindow acceptWindow;	
	public RectTransform cAdBanner;
	public FUGUIBasePanel storyPanel;
	
	public int dartsLevelToLoad;
	
	void Awake()
	{
		instance = this;
	}	

	/// <summary>
	/// A positive fraction shows the banner at the inherited lastBannerSize height; zero or less
	/// hides it.
	/// </summary>
	public override void ResizeRootForAdsScreenNormalized( float heightFraction ) 
	{
		base.ResizeRootForAdsScreenNormalized(heightFraction);

		if( heightFraction > 0f )
		{
			cAdBanner.gameObject.SetActive(true);
			Vector2 bannerSize = cAdBanner.sizeDelta;
			bannerSize.y = lastBannerSize;
			cAdBanner.sizeDelta = bannerSize;
		}
		else
		{
			cAdBanner.gameObject.SetActive(false);
		}
	}
	
	void Start () 
	{
		// The method is called by name string, so renaming AppLaunchFunction breaks this delayed
		// call.
		Invoke("AppLaunchFunction",1f);
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public void ShowGolfCourseSelectionPanel()
	{
		golfCourseSelectPanel.ShowPanel();
	}
	
	public void ShowGolfCoursePanel()
	{
		golfCoursePanel.ShowPanel();
	}
	
	public void ShowLevelSelectPanel()
	{
		levelSelectPanel.ShowPanel( GameController.instance.levelInfos );
	}
	
	public void AppLaunchFunction()
	{			
		// Launch counts 0, 1 and 2 show the story panel; the first panel is shown in every case.
		if( GameController.instance.launchCounter < 3 )
		{
			instance.storyPanel.ShowPanel();
		}
		
		ShowFirstPanel();
	}
	
	public void ShowFirstPanel()
	{
		firstPanel.ShowPanel();
		
		// Opening the first panel also moves the camera to the menu position and unloads any
		// loaded level.
		GameController.instance.MainMenuCameraPosition();
		GameController.instance.UnloadCurrentLevel();
	}
	
	public void ShowSettings()
	{
		settingsPanel.ShowPanel();
	}
	
	public void ToggleGUI( bool active )
	{
		gameObject.SetActive(active);
	}
	
	public void ShownewsPanel()
	{
		newsPanel.ShowPanel();
	}
	
	public void DartsGameModeSelected()
	{
		dartsLevelSelectPanel.ShowPanel( GameController.instance.darts_levelInfos );
	}
	
	public void KnightTossGameModeSelected()
	{
		knightTossLevelSelectPanel.ShowPanel( GameController.instance.knightToss_levelInfos );
	}
}
