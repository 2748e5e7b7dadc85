/*
 * Starts the environment scene. It builds the areas first, then hands DecorationsManager the
 * decoration objects found under the freshly instantiated areas, which is why the order matters.
 * It then plays the enter transition and assigns the UI camera in its callback.
 */
#region

using Fentaza.Dreamscapes.Environment.UI;
using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class EnvironmentController : IInitializable
  {
    private readonly AreasManager areasManager;
    private readonly DecorationsManager decorationsManager;
    [Inject] private NewTransitionsController transitionsController;
    [InjectOptional] private LoadingViewController loadingViewController;
    [Inject] private DiContainer diContainer;
    /// <summary>
    /// Resolved from the container by id on every access, not cached.
    /// </summary>
    public CanvasCameraAssignHelper UiCameraAssigner => diContainer.ResolveId<CanvasCameraAssignHelper>("EnvironmentCameraHelper");

    public EnvironmentController(AreasManager areasManager, DecorationsManager decorationsManager)
    {
      this.areasManager       = areasManager;
      this.decorationsManager = decorationsManager;
    }

    public const string StopwatchKey = "EnvironmentScene";

    public void Initialize()
    {
      areasManager.Initialize();
      decorationsManager.SetDecorationObjects(areasManager.GetDecorationObjects());

      transitionsController.Enter(() =>
      { UiCameraAssigner.AssignCamera("UICamera-Environment"); });
    }
  }
}
