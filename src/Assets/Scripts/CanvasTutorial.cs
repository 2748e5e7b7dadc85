/*
 * Pages through a list of tutorial sprites shown in one image, with Prev and Next buttons that are
 * hidden at either end of the list. Button listeners are attached while the component is enabled.
 * Other code can append sprites from tutorial data, and Close hands control back to the game
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Zenject;
using Fentaza.Dreamscapes;

public class CanvasTutorial : MonoBehaviour 
{
	[Inject]
	private GameController _gameController;

	private int currPage;

	public List<Sprite> tutorialSprites;

	public Image tutorialImage;
	public Button buttonPrev;
	public Button buttonNext;

	/// <summary>
	/// Runs when the component is added or reset in the editor, and fills the references from fixed
	/// child paths under "Tutorial Board".
	/// </summary>
	private void Reset()
	{
		tutorialImage = transform.Find("Tutorial Board/Tutorial Image").GetComponent<Image>();
		buttonPrev = transform.Find("Tutorial Board/Button Prev").GetComponent<Button>();
		buttonNext = transform.Find("Tutorial Board/Button Next").GetComponent<Button>();
	}

	/// <summary>
	/// Listeners are paired with the removal in OnDisable, so enabling the component again does not
	/// add a second handler.
	/// </summary>
	private void OnEnable()
	{
		buttonPrev.onClick.AddListener(PrevPage);
		buttonNext.onClick.AddListener(NextPage);
	}

	/// <summary>
	/// Only sets the buttons for page 0: Next stays visible only when there are at least two
	/// sprites. The image is not changed here.
	/// </summary>
	private void Start()
	{
		buttonPrev.interactable = false;
		buttonPrev.gameObject.SetActive(false);

		if (tutorialSprites.Count <= 1)
		{
			buttonNext.interactable = false;
			buttonNext.gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		buttonPrev.onClick.RemoveListener(PrevPage);
		buttonNext.onClick.RemoveListener(NextPage);
	}

	public void PrevPage()
	{
		if (currPage > 0)
		{
			currPage--;
			RefreshPage();
		}
	}

	public void NextPage()
	{
		// With 3 sprites, pages run from 0 to 2, so Next does nothing on page 2.
		if (currPage < (tutorialSprites.Count - 1))
		{
			currPage++;
			RefreshPage();
		}
	}

	private void RefreshPage()
	{
		if (currPage < tutorialSprites.Count)
		{
			tutorialImage.sprite = tutorialSprites[currPage];

			buttonPrev.interactable = (currPage > 0);
			buttonPrev.gameObject.SetActive(currPage > 0);

			// On page 2 of 3, Next is disabled and hidden while Prev is shown.
			buttonNext.interactable = ((tutorialSprites.Count > 1) && (currPage < (tutorialSprites.Count - 1)));
			buttonNext.gameObject.SetActive((tutorialSprites.Count > 1) && (currPage < (tutorialSprites.Count - 1)));
		}
	}

	public void AddTutorial(EntitySpecificTutorialData estd)
	{
		if ((estd != null) && (estd.tutorialSprite != null))
		{
			if (tutorialSprites == null)
			{
				tutorialSprites = new List<Sprite>();
			}

			tutorialSprites.Add(estd.tutorialSprite);
		}
	}

	/// <summary>
	/// Appends each item's sprite in list order. A null or empty list leaves the sprites unchanged.
	/// </summary>
	public void AddTutorials(List<EntitySpecificTutorialData> estdList)
	{
		int count = (estdList != null) ? estdList.Count : 0;
		if ((estdList != null) && (count > 0))
		{
			if (tutorialSprites == null)
			{
				tutorialSprites = new List<Sprite>();
			}

			for (int ctr = 0; ctr < count; ctr++)
			{
				tutorialSprites.Add(estdList[ctr].tutorialSprite);
			}
		}
	}

	/// <summary>
	/// Leaving the tutorial goes back through the game controller's previous state.
	/// </summary>
	public void Close()
	{
		_gameController.BackToPreviousGameState();
	}
}
