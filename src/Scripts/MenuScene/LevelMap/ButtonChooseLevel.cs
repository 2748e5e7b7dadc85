/*
 * Level-map button that shows a level's name, opens the booster loadout canvas for that level when
 * chosen, and sets its interactivity together with a lock icon. SetLevelData unlocks the button
 * each time it is called. ChooseLevel logs an error if no level data has been set. Reset fills
 * imageStar and textLevel from the children named "Image Star" and "Text Level".
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ButtonChooseLevel : MonoBehaviour
{
	public static bool forceUnlock = true;

	[Inject]
	ZenjectSceneLoader _sceneLoader;

	[Inject]
	CanvasLoadoutBooster _canvasLoadoutBooster;

	public Image imageStar;
	public Text textLevel;
	public GameObject lockIcon;

	TextAsset _levelData;
	Button _button;
	Animator _animator;

	void Reset()
	{
		imageStar = transform.Find("Image Star").GetComponent<Image>();
		textLevel = transform.Find("Text Level").GetComponent<Text>();
	}

	void Awake()
	{
		_button = GetComponent<Button>();
		_animator = GetComponent<Animator>();
	}

	public void SetLevelData(TextAsset levelData)
	{
		_levelData = levelData;

		textLevel.text = _levelData.name;

		SetLocked(false);
	}

	public void SetLocked(bool locked)
	{
		_button.interactable = !locked;
		lockIcon.SetActive(locked);
	}

	public void ChooseLevel()
	{
		if (_levelData != null)
		{
			_canvasLoadoutBooster.Open(_levelData);
		}
		else
		{
			Debug.LogError("Level Not Found");
		}
	}

	public void Closing()
	{
	}
}
