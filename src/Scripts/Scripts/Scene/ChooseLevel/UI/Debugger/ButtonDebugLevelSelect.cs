/*
 * Debug button that sends the player through the loading screen to the Choose Level scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Fentaza.Dreamscapes;

public class ButtonDebugLevelSelect : MonoBehaviour {

	[Inject] ZenjectSceneLoader _sceneLoader;

	public void OnClicked() {
		SceneLoaderWrapper.LoadLoadingScreenToScene("Choose Level", _sceneLoader);
	}
}
