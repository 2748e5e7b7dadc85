/*
 * Plays its child particle systems as one timed burst. Awake hides every child, and Play shows the
 * root and each child and starts them. A coroutine then hides the root after activeTime seconds,
 * which hides the children with it.
 */
#region

using System.Collections;
using UnityEngine;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class ParticlesContainer : MonoBehaviour
  {
    private ParticleSystem[] particleSystems;

    [SerializeField] private float activeTime = 2f;

    public ParticleSystem[] ParticleSystems
    {
      get
      {
        if (particleSystems == null)
        { particleSystems = GetComponentsInChildren<ParticleSystem>(true); }

        return particleSystems;
      }
    }

    public void Play()
    {
      gameObject.SetActive(true);
      for (var i = 0; i < ParticleSystems.Length; i++)
      {
        var particleSystem = ParticleSystems[i];
        particleSystem.gameObject.SetActive(true);
        particleSystem.Play();
      }

      // Each Play starts its own timer: with activeTime 2, calls at 0s and 1.5s still hide the
      // root at 2s, and deactivation stops the pending coroutine.
      StartCoroutine(CoDeactivate(activeTime));
    }

    private IEnumerator CoDeactivate(float waitTime)
    {
      yield return new WaitForSeconds(waitTime);

      gameObject.SetActive(false);
    }

    private void Awake()
    {
      for (int i = 0; i < ParticleSystems.Length; i++)
      {
        ParticleSystems[i].gameObject.SetActive(false);
      }
    }
  }
}
