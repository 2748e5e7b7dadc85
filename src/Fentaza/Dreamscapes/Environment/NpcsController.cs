/*
 * Defines the scene NPC component and a controller that creates and places NPCs by id. Npc caches
 * its IsoTransform and child CharacterAnimator on first access. NpcsController looks prefabs up in
 * a serialized list and instantiates at most one instance per id. It caches each instance in a
 * dictionary and reuses it for later setup and activation calls. Positions passed to SetupNpc are
 * in Unity space and are converted to isometric space before being applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Dreamscapes.Quest;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Assets.UltimateIsometricToolkit.Scripts.Core;
// using Game.Data;
using Fentaza.CloudSave;
// using Fentaza.CloudSave.Data;
using UniRx;
using Random = UnityEngine.Random;
using Assets.UltimateIsometricToolkit.Scripts.Utils;

namespace Fentaza.Dreamscapes.Environment
{
    [RequireComponent(typeof(IsoTransform))]
    public class Npc : MonoBehaviour
    {
        /// <summary>
        /// Key used by NpcsController to match this prefab against a requested id.
        /// </summary>
        [SerializeField] private GameConstants.NpcId id;

        private IsoTransform isoTransform;
        private CharacterAnimator characterAnimator;

        public GameConstants.NpcId Id { get { return id; } }

        /// <summary>
        /// Looked up lazily so that callers running before this object's own Awake still get the
        /// component.
        /// </summary>
        public IsoTransform IsoTransform
        {
            get
            {
                if (isoTransform == null)
                {
                    isoTransform = GetComponent<IsoTransform>();
                }
                return isoTransform;
            }
        }

        /// <summary>
        /// Searched in children because the animator lives on a child object; the result is cached
        /// after the first non-null lookup.
        /// </summary>
        public CharacterAnimator CharacterAnimator
        {
            get
            {
                if (characterAnimator == null)
                {
                    characterAnimator = GetComponentInChildren<CharacterAnimator>();    
                }
                return characterAnimator;
            }
        }
        
        public void SetDirection(Direction direction)
        {
            CharacterAnimator.SetAnimationDirection(direction);
        }

        public void SetIsoTransformPosition(Vector3 isoTransPos)
        {
            // Expects an isometric-space position; SetupNpc converts from Unity space before
            // calling this.
            IsoTransform.Position = isoTransPos;
        }
    }

    public class NpcsController
    {
        readonly DataSettings dataSettings;
        
        /// <summary>
        /// One live instance per NPC id, filled lazily by GetNpcInstance; entries are never removed
        /// here.
        /// </summary>
        readonly Dictionary<GameConstants.NpcId, Npc> npcInstancesDictionary = new Dictionary<GameConstants.NpcId, Npc>();
        
        public NpcsController(DataSettings dataSettings)
        {
            this.dataSettings = dataSettings;
        }

        /// <summary>
        /// Throws when the serialized list has no entry with this id, so callers never receive
        /// null. With duplicate ids, Find returns the first match in list order.
        /// </summary>
        public Npc GetNpcPrefab(GameConstants.NpcId id)
        {
            if (!dataSettings.Npcs.Exists(n => n.Id == id))
            {
                throw new Exception("No NPC found with id: " + id);
            }
 
            return dataSettings.Npcs.Find(n => n.Id == id);
        }
        
        /// <summary>
        /// Returns the cached instance when there is one; otherwise it instantiates the prefab and
        /// caches the result. Repeated calls with the same id return the same object.
        /// </summary>
        public Npc GetNpcInstance(GameConstants.NpcId id)
        {
            if (npcInstancesDictionary.ContainsKey(id))
            {
                return npcInstancesDictionary[id];
            }

            var npc = GameObject.Instantiate(GetNpcPrefab(id));
            npcInstancesDictionary.Add(id, npc);
            
            return npc;
        }

        /// <summary>
        /// Reports only whether an instance was already created, not whether the prefab exists or
        /// the object is active.
        /// </summary>
        public bool HasNpc(GameConstants.NpcId id)
        {
            return npcInstancesDictionary.ContainsKey(id);
        }

        /// <summary>
        /// Returns every instantiated NPC, whether or not its GameObject is currently active.
        /// </summary>
        public Npc[] GetActiveNpcs()
        {
            return npcInstancesDictionary.Values.ToArray();
        }

        public void SetupNpc(NpcsQuestManager.NpcData npcData, bool isActivate = true)
        {
            SetupNpc(npcData.Id, npcData.InitPosition, npcData.Direction, isActivate);
        }

        /// <summary>
        /// May instantiate the NPC on first use. Activation, facing and isometric position are then
        /// applied to the same cached instance.
        /// </summary>
        public void SetupNpc(GameConstants.NpcId id, Vector3 pos, Direction direction, bool isActivate = true)
        {
            var npc = GetNpcInstance(id);
            
            npc.gameObject.SetActive(isActivate);
            npc.SetDirection(direction);
            npc.SetIsoTransformPosition(Isometric.UnityToIsoSpace(pos));
        }
        
        public void ActivateNpcs(bool isActivate)
        {
            // Iterates a copy of the dictionary values.
            var npcs = npcInstancesDictionary.Values.ToList();
            
            for (var i = 0; i < npcs.Count; i++)
            {
                npcs[i].gameObject.SetActive(isActivate);
            }
        }
        
        [Serializable]
        public class DataSettings
        {
            [SerializeField]
            private List<Npc> npcs;

            public List<Npc> Npcs
            {
                get { return npcs; }
            }
        }
    }
}
