// The header (lives, coins, stars) of the event match-three scene; its buttons can be locked while a result plays.
namespace Fentaza.Dreamscapes.UI
{
    public class HeaderUIEventViewController : HeaderUIViewController
    {
        public void SetCanvasGroupInteractable(bool interactable)
        {
            if (CanvasGroup != null)
                CanvasGroup.interactable = interactable;
        }
    }
}
