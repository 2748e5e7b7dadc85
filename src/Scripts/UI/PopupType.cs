/// <summary>Layout of a ViewCanvasPopup: a choice (several buttons) or a plain notification (one button).</summary>
public enum PopupType
{
    POPUP_CHOICE,
    POPUP_NOTIFICATION
}
