/*
 * Passive view for a special-offer popup: it exposes button presses as two C# events and offers
 * setters for timer text, offer image, price and loading progress. The close and blocker buttons
 * both raise the close event. Listeners are bound in OnEnable and removed in OnDisable. The events
 * start with empty delegates, so they can be raised with no subscriber and no null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SpecialOfferView : PrefabBasedMono
{
	public Image imageOfferLoadingDark;
	public Image imageOfferLoading;
	public RawImage imageOffer;
	public Text textTimer;
	public Text textPrevPrice;
	public Text textCurrPrice;
	public Button buttonBuy;
	public Button buttonClose;
	public Button buttonBlocker;

	public event Action OnBuyButtonClicked = delegate { };
	public event Action OnCloseButtonClicked = delegate { };

	public override void Reset()
	{
	}
	
	void OnEnable()
	{
		buttonBuy.onClick.AddListener(HandleOnBuyButtonClicked);
		buttonClose.onClick.AddListener(HandleOnCloseButtonClicked);
		buttonBlocker.onClick.AddListener(HandleOnCloseButtonClicked);
	}

	void OnDisable()
	{
		buttonBuy.onClick.RemoveListener(HandleOnBuyButtonClicked);
		buttonClose.onClick.RemoveListener(HandleOnCloseButtonClicked);
		buttonBlocker.onClick.RemoveListener(HandleOnCloseButtonClicked);
	}

	void HandleOnBuyButtonClicked()
	{
		OnBuyButtonClicked();
	}
	
	void HandleOnCloseButtonClicked()
	{
		OnCloseButtonClicked();
	}
	
	public void ResetTimerText()
	{
		textTimer.text = "--:--:--";
	}
	
	/// <summary>
	/// The buy button becomes non-interactable once no time remains, e.g. TimeSpan.Zero disables it
	/// and one second enables it; the null checks let a prefab without a timer text or buy button
	/// still refresh.
	/// </summary>
	public void RefreshTimer(TimeSpan timeSpanRemaining)
	{
		if (textTimer != null)
		{
			textTimer.text = DateTimeUtility.ToTimeString(timeSpanRemaining);
		}
		
		if (buttonBuy != null)
		{
			buttonBuy.interactable = timeSpanRemaining.TotalSeconds > 0;
		}
	}
	
	/// <summary>
	/// A null texture shows the dark and loading placeholders and hides the offer image; the
	/// texture is assigned in both branches, so null also clears any previous image.
	/// </summary>
	public void SetOfferTexture(Texture texture)
	{
		if (texture != null)
		{
			imageOfferLoadingDark.enabled = false;
			imageOfferLoading.enabled = false;
			imageOffer.enabled = true;
		}
		else
		{
			imageOfferLoadingDark.enabled = true;
			imageOfferLoading.enabled = true;
			imageOffer.enabled = false;
		}
		
		imageOffer.texture = texture;
	}
	
	/// <summary>
	/// Null or empty input blanks the current price rather than leaving the old one; the
	/// previous-price text is not touched here.
	/// </summary>
	public void SetOfferLocalizedPrice(string localizedPrice)
	{
		if (string.IsNullOrEmpty(localizedPrice))
		{
			textCurrPrice.text = string.Empty;
			return;
		}
		
		textCurrPrice.text = localizedPrice;
	}
	
	public void SetProgress(float progress)
	{
		// Image.fillAmount is clamped by Unity to the range 0 to 1.
		imageOfferLoading.fillAmount = progress;
	}
}
