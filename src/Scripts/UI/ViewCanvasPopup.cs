/*
 * Builds popup descriptions and applies them to a popup view. The two PopupData subclasses pack
 * button labels and click handlers into parallel arrays: one slot for a notification, two (left,
 * right) for a choice. ViewCanvasPopup.UpdatePopupData copies the data into its text fields and
 * shows the matching button container. It blanks the other container's labels, then subscribes
 * click streams that call the stored handlers by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class ChoicePopupData : PopupData
{
    /// <summary>
    /// Index 0 holds the left button and index 1 the right one, the order in which ViewCanvasPopup
    /// reads them.
    /// </summary>
    public ChoicePopupData(	string title, 
							string desc, 
							string buttonLeftText, 
							string buttonRightText, 
							ButtonDelegate buttonLeftHandler, 
							ButtonDelegate buttonRightHandler )
        : base( 	PopupType.POPUP_CHOICE, 
					title, 
					desc, 
					new string[] { buttonLeftText, buttonRightText }, 
					new ButtonDelegate[] { buttonLeftHandler, buttonRightHandler }
				)
    {
    }
}

public class NotificationPopupData : PopupData
{
    public NotificationPopupData( 	string title, 
									string desc, 
									string buttonNotifText, 
									ButtonDelegate buttonNotifHandler )
        : base( 	PopupType.POPUP_NOTIFICATION, 
					title, 
					desc, 
					new string[] { buttonNotifText }, 
					new ButtonDelegate[] { buttonNotifHandler }
				)
    {
    }
}

public class PopupData
{
	public PopupType type;

	public string title;
	public string desc;

	public string[] buttonText;
	public ButtonDelegate[] buttonHandler;

	/// <summary>
	/// Both arrays are copied with ToArray, so later edits to the caller's arrays do not reach this
	/// object, and a null array throws here.
	/// </summary>
	protected PopupData(PopupType type, string title, string desc, string[] buttonText, ButtonDelegate[] buttonHandler)
	{
		this.type = type;

		this.title = title;
		this.desc = desc;

		this.buttonText = buttonText.ToArray();
		this.buttonHandler = buttonHandler.ToArray();
	}

	/// <summary>
	/// The arrays are copied again, but the strings and delegates inside them are the same
	/// references as in the source.
	/// </summary>
	public PopupData(PopupData data)
	{
		this.type = data.type;

		this.title = data.title;
		this.desc = data.desc;

		this.buttonText = data.buttonText.ToArray();
		this.buttonHandler = data.buttonHandler.ToArray();
	}
}

public class ViewCanvasPopup
{
	[Space(10)]
	[Header("General")]
	
	public Button closeButton;
	
	public Text titleText;
	public Text descText;

	[Space(10)]
	[Header("Dynamic Components")]
	
	public GameObject containerButtonChoice;
	public GameObject containerButtonNotification;

	public Button buttonChoiceLeft;
	public Button buttonChoiceRight;

	public Button buttonNotification;

	public Text textChoiceLeft;
	public Text textChoiceRight;
	public Text textNotification;

	[Space(10)]
	[Header("Blocker/Mask")]
	public Button blockerArea;

	private PopupType type;
	/// <summary>
	/// This is the view's own copy of the handlers. The click lambdas read this field at click
	/// time, so they call whatever handlers the latest UpdatePopupData stored.
	/// </summary>
	private ButtonDelegate[] buttonHandler;
	
	public void UpdatePopupData (PopupData data)
	{
		this.type = data.type;
		
		this.titleText.text = data.title;
		this.descText.text = data.desc;

		this.buttonHandler = data.buttonHandler.ToArray();

		// A type other than these two cases leaves both containers and all labels as they were.
		switch ( this.type )
		{
			case PopupType.POPUP_CHOICE:
				containerButtonChoice.SetActive( true );
				containerButtonNotification.SetActive( false );

				textNotification.text = string.Empty;

				// This needs at least two labels, as ChoicePopupData provides; with fewer, the
				// index throws IndexOutOfRangeException.
				this.textChoiceLeft.text = data.buttonText[0];
				this.textChoiceRight.text = data.buttonText[1];
				break;

			case PopupType.POPUP_NOTIFICATION:
				containerButtonChoice.SetActive( false );
				containerButtonNotification.SetActive( true );

				textChoiceLeft.text = string.Empty;
				textChoiceRight.text = string.Empty;

				this.textNotification.text = data.buttonText[0];
				break;
		}

		AssignButtonHandler(type);
	}

	/// <summary>
	/// Each call adds new subscriptions, and each one lasts until its button's GameObject is
	/// disabled.
	/// </summary>
	void AssignButtonHandler(PopupType type)
	{
		switch( type )
		{
			case PopupType.POPUP_CHOICE:
				buttonChoiceLeft
					.OnClickAsObservable()
					.TakeUntilDisable(buttonChoiceLeft)
					.Subscribe
					(
						(_) => {
							// Slot 0 is the left handler, matching ChoicePopupData's order.
							buttonHandler[0]();
						}
					);

				buttonChoiceRight
					.OnClickAsObservable()
					.TakeUntilDisable(buttonChoiceRight)
					.Subscribe
					(
						(_) => {
							buttonHandler[1]();
						}
					);
				break;

			case PopupType.POPUP_NOTIFICATION:
				buttonNotification
					.OnClickAsObservable()
					.TakeUntilDisable(buttonNotification)
					.Subscribe
					(
						(_) => {
							buttonHandler[0]();
						}
					);
				break;
		}
	}
}
