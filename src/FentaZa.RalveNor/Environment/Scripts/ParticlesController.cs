/*
 * Plays particles in two ways. Each decoration object plays its own particles through the pool
 * manager. Scene-placed containers are looked up by string id, and unknown ids are ignored.
 */
#region

using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class ParticlesController
  {
    [Inject] private DynamicPoolManager particlesPoolManager;
    private readonly SceneSettings sceneSettings;

    public ParticlesController(SceneSettings sceneSettings) { this.sceneSettings = sceneSettings; }

    public void PlayPresetParticles(DecorationObject[] decorationObjects)
    {
      for (var i = 0; i < decorationObjects.Length; i++)
      {
        var decoObj = decorationObjects[i];
        decoObj.PlayParticles(particlesPoolManager);
      }
    }
    
    public void PlaySceneParticles(string id)
    {
      if (!sceneSettings.ParticlesContainers.ContainsKey(id))
      { return; }

      var particlesContainer = sceneSettings.ParticlesContainers[id];
      particlesContainer.Play();
    }

    [System.Serializable]
    public class SceneSettings
    {
      /// <summary>
      /// Inspector-edited map whose keys are the ids passed to PlaySceneParticles.
      /// </summary>
      public StringParticlesContainerDictionary ParticlesContainers;
    }

    [System.Serializable]
    public class StringParticlesContainerDictionary : AdvancedInspector.UDictionary<string, ParticlesContainer> { }
  }
}
