/*
 * Pops the current UI state when the credits window reports a close click.
 */
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(CreditWindowView))]
public class CreditWindowViewController : MonoBehaviour
{
	[Inject] UIEvent _UIEvent;
	private CreditWindowView creditWindowView;

	private void Awake()
	{
		creditWindowView = GetComponent<CreditWindowView>();
	}

	private void OnEnable()
	{
		creditWindowView.OnCloseButtonClicked += CreditWindowView_OnCloseButtonClicked;
	}

	private void OnDisable()
	{
		creditWindowView.OnCloseButtonClicked -= CreditWindowView_OnCloseButtonClicked;
	}

    private void CreditWindowView_OnCloseButtonClicked()
    {
        _UIEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }
}
