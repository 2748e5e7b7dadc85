/*
 * Makes the sibling Button open the store page through OpenStoreUtility.OpenStoreLink, adding the
 * listener in Start and removing it in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Tween;

[RequireComponent(typeof(Button))]
public class ButtonRateUs : MonoBehaviour
{
	Button _button;

	void Awake()
	{
		_button = GetComponent<Button>();
	}

	// Use this for initialization
	void Start()
	{
		_button.onClick.AddListener(RateUs);
	}

	void RateUs()
	{
		OpenStoreUtility.OpenStoreLink();
	}

	void OnDestroy()
	{
		_button.onClick.RemoveListener(RateUs);
	}
}
