/*
 * Looks up the sibling Button in Awake, adds the ContactUs click listener in Start and removes it
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Tween;

[RequireComponent(typeof(Button))]
public class ButtonContactUs : MonoBehaviour
{
	Button _button;

	void Awake()
	{
		_button = GetComponent<Button>();
	}

	// Use this for initialization
	void Start()
	{
		_button.onClick.AddListener(ContactUs);
	}

	void ContactUs()
	{
	}

	void OnDestroy()
	{
		_button.onClick.RemoveListener(ContactUs);
	}
}
