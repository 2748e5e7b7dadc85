using UnityEngine;

/// <summary>
/// Helper component so the cameras are not lost on scene loads
/// </summary>
public class UICanvasHelper : MonoBehaviour
{
	[SerializeField] public Canvas canvas;
	[SerializeField] private RenderMode canvasRenderMode = RenderMode.ScreenSpaceCamera;
	[SerializeField] private string mainCameraTag = "MainCamera";

	private void Awake()
	{
		if (canvas == null)
		{
			canvas = this.GetComponent<Canvas>();
		}
	}

	void Start()
	{
		canvas.renderMode = canvasRenderMode;
		canvas.worldCamera = GameObject.FindWithTag(mainCameraTag).GetComponent<Camera>();
	}
}
