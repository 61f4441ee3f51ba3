// The Main scene's menu GUI: MenuGUIController and its panels, each button wired to the panel method it called in
// the scene. Panels start hidden; MenuGUIController's launch function shows the story and the first panel.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each line becomes one story page, in this order, with pageId 0, 1 and 2.
        /// </summary>
        static readonly string[] storyPages =
        {
            "Peace came to the kingdom, and its knights grew bored.",
            "Then the ogre found a game: he tosses the knights across the land.",
            "Aim, launch and land each knight at the flag in as few tosses as you can.",
        };

        /// <summary>
        /// This builds the menu canvas and every panel under one root. The same treadmill engine is
        /// handed to both the menu controller and the first panel.
        /// </summary>
        static MenuGUIController BuildMenuGUI(HumanEngine treadmill, FGameModePlaylistManager menuMusic)
        {
            var menu = Ui<MenuGUIController>("MenuGUI", null, typeof(Canvas));
            var canvas = (RectTransform)menu.transform;
            // The canvas rect is sized to 1280×720.
            canvas.sizeDelta = new Vector2(1280, 720);
            Transform root = menu.rootPanel = Ui<RectTransform>("MenuRoot", canvas);
            menu.mainGUITransform = canvas;
            menu.cAdBanner = Ui<RectTransform>("AdBanner", canvas);
            menu.humanEngine = treadmill;

            var story = Panel<StoryPanel>("Story", root);
            menu.storyPanel = story;
            // The indexed Select names the pages StoryPage1 to StoryPage3 and passes each page's
            // index as its pageId.
            story.pages = storyPages.Select((text, i) => StoryPage(story.transform, i, text)).ToArray();
            Button(story.transform, "Previous", story.PreviousPage);
            Button(story.transform, "Next", story.NextPage);
            Button(story.transform, "Close", story.ClosePanel);

            var first = Panel<GUIMenuFirstPanel>("MainMenu", root);
            menu.firstPanel = first;
            first.humanEngine = treadmill;
            first.menuMusicPlaylist = menuMusic;
            Button(first.transform, "Golf", first.ButtonGolfCourse);
            Button(first.transform, "Darts", first.ButtonDarts);
            Button(first.transform, "Toss", first.ButtonToss, "Knight Toss");
            Button(first.transform, "Story", first.ButtonStory);
            // News and Settings call the menu controller directly, while the other buttons call
            // the first panel.
            Button(first.transform, "News", menu.ShownewsPanel);
            Button(first.transform, "Settings", menu.ShowSettings);
            first.removeAdsButton = Button(first.transform, "RemoveAds", first.RemoveAdsButton, "Remove Ads").gameObject;

            var settings = menu.settingsPanel = Panel<SettingsPanel>("Settings", root);
            Transform s = settings.transform;
            // The performance toggle sits in its own group, so the settings panel can hide the
            // whole area.
            settings.performanceModeArea = Group("PerformanceArea", s).gameObject;
            settings.performanceModeToggle = Toggle(settings.performanceModeArea.transform, "PerformanceMode");
            settings.trajectoryDrawToggle = Toggle(s, "Trajectory");
            settings.volumeSlider = Slider(s, "MainVolume", 0f, 1f);
            settings.musicVolumeSlider = Slider(s, "MusicVolume", 0f, 1f);
            // Accelerometer sensitivity ranges from 0.1 to 2. The two volume sliders run from 0 to
            // 1.
            settings.accelSensSlider = Slider(s, "AccelSensitivity", 0.1f, 2f);
            // The three quality buttons pass levels 0, 3 and 5.
            Button(s, "QualityLow", () => settings.SetQualityLevel(0), "Low");
            Button(s, "QualityMedium", () => settings.SetQualityLevel(3), "Medium");
            Button(s, "QualityHigh", () => settings.SetQualityLevel(5), "High");
            settings.restoreButton = Button(s, "Restore", settings.RestoreInAppPurchases, "Restore purchases").gameObject;
            Button(s, "Back", settings.CloseButton);

            var courses = menu.golfCourseSelectPanel = Panel<GolfCourseSelectionPanel>("GolfCourses", root);
            Transform c = courses.transform;
            courses.golfDisplayImage = Ui<RawImage>("CourseImage", c);
            courses.courseTitle_display = Label("CourseName", c);
            courses.courseDescription_display = Label("CourseDescription", c);
            Button(c, "Prev", courses.PrevCourse);
            Button(c, "Next", courses.NextCourse);
            // LabelOf returns the Load button's label, so the panel can change that button's text.
            courses.loadButtonLabel = LabelOf(Button(c, "Load", courses.LoadCourse));
            Button(c, "Back", courses.MainMenu);

            // One GolfCoursePanel is both the menu's golf course panel and the one the course
            // selection panel opens.
            var course = menu.golfCoursePanel = courses.coursePanel = Panel<GolfCoursePanel>("GolfCourse", root);
            Transform p = course.transform;
            // There are two button groups: New alone for a fresh session, and Resume plus New.
            // Keeping them as GameObjects lets the panel show one group or the other.
            course.newSessionsButtons = Group("NewSessionButtons", p).gameObject;
            Button(course.newSessionsButtons.transform, "New", course.StartCourseButton, "New game");
            course.resumeButtons = Group("ResumeButtons", p).gameObject;
            Button(course.resumeButtons.transform, "Resume", course.ResumeButton);
            Button(course.resumeButtons.transform, "New", course.NewCourseButton, "New game");
            course.localBestDisplay = Label("LocalBest", p);
            (course.globalScoresArea, course.globalBest_username, course.globalBest_score) = GlobalBest(p);
            Button(p, "Levels", course.LevelSelectButton);
            Button(p, "Scoreboard", course.OnlineScoreboardButton);
            Button(p, "Back", course.ButtonBack);

            // Inside this method, golfLevels is this local panel; it hides the level table of the
            // same name.
            var golfLevels = LevelSelect<GolfLevelSelectPanel>("GolfLevels", root);
            Button(golfLevels.transform, "Back", golfLevels.ButtonBack);
            // The menu and the course panel share this one level select panel.
            menu.levelSelectPanel = course.levelSelectPanel = golfLevels;

            var players = menu.dartsPlayerSelectPanel = Panel<DartsPlayerSelectPanel>("Players", root);
            Button(players.transform, "OnePlayer", players.StartSolo, "1 player");
            Button(players.transform, "TwoPlayers", players.Start2P, "2 players");
            Button(players.transform, "ThreePlayers", players.Start3P, "3 players");
            Button(players.transform, "FourPlayers", players.Start4P, "4 players");
            Button(players.transform, "Back", players.BackButton);

            // Darts and knight toss level select both point to the single player select panel
            // built above.
            var darts = menu.dartsLevelSelectPanel = LevelSelect<DartsLevelSelectPanel>("DartsLevels", root);
            darts.playerSelectPanel = players;
            Button(darts.transform, "Back", darts.ButtonBack);
            var toss = menu.knightTossLevelSelectPanel = LevelSelect<KnightTossLevelSelect>("TossLevels", root);
            toss.playerSelectPanel = players;
            Button(toss.transform, "Back", toss.ButtonBack);

            var news = menu.newsPanel = Panel<FGUINewsPanel>("News", root);
            news.scrollPanel = Group("NewsList", news.transform);
            // The news item is a prototype placed in the scroll list. Its click goes to its own
            // NewsClicked, and it starts hidden.
            var item = news.buttonPrototype = Ui<FGUINewsButton>("NewsItem", news.scrollPanel, typeof(Button));
            item.GetComponent<Button>().onClick.AddListener(item.NewsClicked);
            item.image = Ui<RawImage>("NewsImage", item.transform);
            item.loadingGUI = Label("NewsLoading", item.transform, "Loading...").gameObject;
            item.gameObject.SetActive(false);
            Button(news.transform, "Back", news.HidePanel);

            var purchase = menu.purchasePanel = Panel<FGUIPurchaseWindow>("Purchase", root);
            Transform w = purchase.transform;
            purchase.mainLabel = Label("ItemName", w);
            purchase.descriptionLabel = Label("ItemDescription", w);
            purchase.inAppImageArea = Group("ItemImageArea", w).gameObject;
            purchase.inAppImageDisplay = Ui<RawImage>("ItemImage", purchase.inAppImageArea.transform);
            purchase.acceptButtonText = LabelOf(Button(w, "Buy", purchase.Accept));
            purchase.cancelButton = Button(w, "Cancel", purchase.Cancel).gameObject;

            // The status panel is also the purchase window's purchasing display.
            var status = menu.generalStatusPanel = purchase.purchasingGUI = Panel<FGUILoadingPanel>("Status", root);
            status.loadingText = Label("StatusText", status.transform);
            menu.adsLoadingPanel = Panel<FUGUIBasePanel>("AdsLoading", root);
            Label("AdsLoadingText", menu.adsLoadingPanel.transform, "Loading...");

            var accept = menu.acceptWindow = Panel<FUGUIAcceptWindow>("Accept", root);
            Transform a = accept.transform;
            accept.mainLabel = Label("AcceptTitle", a);
            accept.descriptionDisplay = Label("AcceptText", a);
            // The three arrays are kept in the same order: index 0 is No, 1 is Yes and 2 is Other.
            // A button, its label and its default text therefore line up by index.
            Button no = Button(a, "No", accept.Cancel), yes = Button(a, "Yes", accept.Accept), other = Button(a, "Other", accept.ThirdOption);
            accept.cancelButton = no.gameObject;
            accept.okButton = yes.gameObject;
            accept.thirdOptionButton = other.gameObject;
            accept.buttons = new[] { no.gameObject, yes.gameObject, other.gameObject };
            accept.buttonsTexts = new[] { LabelOf(no), LabelOf(yes), LabelOf(other) };
            accept.defaultButtonTexts = new[] { "No", "Yes", "Other" };
            return menu;
        }

        /// <summary>A story page that slides in and out with its own two tweens (inactive until shown).</summary>
        static StoryPanelPage StoryPage(Transform story, int i, string text)
        {
            // Two EasyTweens are added to each page; the first read back becomes the in-tween and
            // the second the out-tween.
            var page = Ui<StoryPanelPage>("StoryPage" + (i + 1), story, typeof(EasyTween), typeof(EasyTween));
            EasyTween[] tweens = page.GetComponents<EasyTween>();
            page.inTween = tweens[0];
            page.outTween = tweens[1];
            page.pageId = i;
            page.pageSoundName = "";
            Label("StoryText", page.transform, text);
            page.gameObject.SetActive(false);
            return page;
        }

        /// <summary>A level select panel: four level buttons a page, Play (shown once a level is picked) and the page arrows.</summary>
        static T LevelSelect<T>(string name, Transform parent) where T : FGUIMenuLevelSelectPanel
        {
            // This gives four buttons, Level1 to Level4. Each button's own Image is its frame,
            // each click calls its ButtonSelected, and each refers back to this panel.
            T panel = Panel<T>(name, parent);
            panel.levelButtons = Enumerable.Range(1, 4).Select(i =>
            {
                var b = Ui<FGUILevelSelectButton>("Level" + i, panel.transform, typeof(Button), typeof(Image));
                b.GetComponent<Button>().onClick.AddListener(b.ButtonSelected);
                b.levelSelectPanel = panel;
                b.frame = b.GetComponent<Image>();
                b.levelImage = Ui<RawImage>("LevelImage", b.transform);
                b.numberDisplay = Label("LevelNumber", b.transform);
                // A locked level shows its frame and image in mid grey (0.5), an available one in
                // white, and the selected frame in yellow.
                b.imageLockedColor = b.frameLockedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
                b.imageAvailableColor = b.frameAvailableColor = Color.white;
                b.frameSelectedColor = Color.yellow;
                return b;
            }).ToArray();
            // Play and the two page arrows are kept as GameObjects, so the panel can show or hide
            // them.
            panel.loadButton = Button(panel.transform, "Play", panel.ButtonLoadGame).gameObject;
            panel.prevLevelPageArrow = Button(panel.transform, "PrevPage", panel.PrevPage).gameObject;
            panel.nextLevelPageArrow = Button(panel.transform, "NextPage", panel.NextPage).gameObject;
            return panel;
        }
    }
}
