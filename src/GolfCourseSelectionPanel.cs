/*
 * Browses GameController's golf courses as a looping carousel. It shows each course's image, title
 * and description, and labels the load button by purchase status. While the panel is shown, it
 * listens to GameController.inAppUpdate, so a completed purchase refreshes the label. LoadCourse
 * opens the purchase panel for unbought courses; otherwise it selects the course and opens the
 * course panel.
 */
using UnityEngine;

using UnityEngine.UI;

public class GolfCourseSelectionPanel : FUGUIBasePanel
{

	public RawImage golfDisplayImage;
	public Text courseTitle_display;
	public Text courseDescription_display;

	public Text loadButtonLabel;

	public int currentCourseId = 0;
	public GameController.GolfCourseInfo[] courses;
	public GameController.GolfCourseInfo currentCourse;


	public GolfCoursePanel coursePanel;


	public override void ShowPanel ()
	{
		base.ShowPanel ();

		courses = GameController.instance.golfCourses;

		currentCourseId = 0;
		// Showing the panel always resets to the first course.
		SelectCourse(0);

		GameController.inAppUpdate += DisplayCurrentCourse;
	}


	public override void HidePanel ()
	{
		base.HidePanel ();

		// Detached on hide so purchase updates do not refresh a hidden panel.
		GameController.inAppUpdate -= DisplayCurrentCourse;
	}


	/// <summary>
	/// The id is not range-checked here; NextCourse and PrevCourse keep it in range by wrapping.
	/// </summary>
	public void SelectCourse(int id)
	{
		currentCourseId = id;
		currentCourse 	= courses[id];

		DisplayCurrentCourse();
	}

	void DisplayCurrentCourse()
	{
		// The image is loaded from Resources under "Images/". A missing resource leaves the
		// texture null.
		golfDisplayImage.texture = Resources.Load("Images/"+ currentCourse.imageRes) as Texture;
		courseTitle_display.text = currentCourse.name;
		courseDescription_display.text = currentCourse.description;

		if (!currentCourse.inApp.CheckPurchase())
		{
			loadButtonLabel.text = "Purchase";
		}else{
			loadButtonLabel.text = "LOAD";
		}
	}

	public void NextCourse()
	{
		currentCourseId++;

		// Wraps past the end; with three courses, Next from 2 goes to 0.
		if (currentCourseId >= courses.Length)
		{
			currentCourseId = 0;
		}

		SelectCourse(currentCourseId);
	}

	public void PrevCourse()
	{
		currentCourseId--;

		// Wraps below zero; with three courses, Prev from 0 goes to 2.
		if (currentCourseId < 0)
		{
			currentCourseId = courses.Length - 1;
		}

		SelectCourse(currentCourseId);
	}


	public void LoadCourse()
	{
		// Unbought courses open the purchase panel and the selection panel stays open.
		if (!currentCourse.inApp.CheckPurchase())
		{
			MenuGUIController.instance.purchasePanel.Show(currentCourse.inApp, null);
		}else{
			HidePanel();

			// The course is set in GameController before the course panel opens, because that
			// panel reads GameController.instance.currentGolfCourse.
			GameController.instance.SetGolfCourse(currentCourseId);

			coursePanel.ShowPanel();
		}

		
	}
	
	public void MainMenu()
	{
		HidePanel();
		
		MenuGUIController.instance.ShowFirstPanel();
	}
	
}
