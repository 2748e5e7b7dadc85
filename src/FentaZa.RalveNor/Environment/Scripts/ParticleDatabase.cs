/*
 * Keeps a ScriptableObject asset listing particle prefabs keyed by their GameObject names, filled
 * through chainable Add calls and read back by id.
 */
#region

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

[CreateAssetMenu(fileName = "ParticleDatabase", menuName = "Dreamscapes/Create Particle Database")]
public class ParticleDatabase : ScriptableObject
{
  public List<ParticleData> Particles = new List<ParticleData>();

    public ParticleDatabase Add(GameObject particle)
  {
    if (Particles == null)
    {
      Debug.Log("Creating new particle list");
      Particles = new List<ParticleData>();
    }
    
    // A prefab whose name is already an Id is skipped, so the first one added under a name is
    // kept.
    if (Particles.FirstOrDefault(x => x.Id == particle.name) == null)
    { Particles.Add(new ParticleData(particle.name, particle)); }

    return this;
  }

  /// <summary>
  /// Linear scan by Id, the object name given to Add.
  /// </summary>
  public GameObject GetParticleObject(string id) { return Particles.FirstOrDefault(x => x.Id == id).particle; }
}

[System.Serializable]
public class ParticleData
{
  public string Id;
  public GameObject particle;

  public ParticleData(string id, GameObject particle)
  {
    Id        = id;
    this.particle = particle;
  }
}
