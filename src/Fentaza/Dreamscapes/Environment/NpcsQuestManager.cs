/*
 * Decides which NPCs are in the scene from quest state, and swaps them out while a quest's
 * decoration cinematic plays. Two NpcsController instances are injected: the "Game" one for NPCs
 * of active quests and the "Cinematics" one for cutscene NPCs. After the quest system finishes
 * loading, active quests are scanned and their NPCs are placed using the last unlocked area's
 * data. When a decorate state begins, game NPCs, the player and the fairy are hidden and the
 * quest's cinematic NPCs are shown. When it finishes, the cinematic NPCs are hidden, the scan runs
 * again, and the player and fairy are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dreamscapes.Quest;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Assets.UltimateIsometricToolkit.Scripts.Core;
// using Game.Data;
using Fentaza.CloudSave;
// using Fentaza.CloudSave.Data;
using UniRx;
using AdvancedInspector;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Assets.UltimateIsometricToolkit.Scripts.Utils;

namespace Fentaza.Dreamscapes.Environment
{
    public class NpcsQuestManager : IInitializable, IDisposable
    {
        /// <summary>
        /// Serialized placement record for one NPC. InitPosition is in Unity space and is converted
        /// to isometric space by NpcsController.SetupNpc.
        /// </summary>
        [Serializable]
        public class NpcData
        {
            [Inspect]
            public GameConstants.NpcId Id;
            
            [Group("Initial Position")]
            public Vector3 InitPosition;
            
            [Inspect]
            public Direction Direction;
        }

        [Inject] private QuestDatabase questDatabase;
        [Inject] private AreasManager areasManager;
        [Inject] private global::Dreamscapes.Quest.QuestSystem questSystem;

        [Inject(Id = "Game")]
        private NpcsController gameNpcsController;

        [Inject(Id = "Cinematics")] 
        private NpcsController cinematicsNpcsController;
        
        [Inject] private PlayerMovementController player;
        [Inject] private FairyMovement fairy;
        
        [Inject] private EnvironmentSignal.DecorateStateBeginSignal onStateDecorateBeginSignal;
        [Inject] private EnvironmentSignal.DecorateStateFinishSignal onStateDecorateFinishSignal;

        private readonly AsyncProcessor asyncProcessor;
        
        public NpcsQuestManager(AsyncProcessor asyncProcessor)
        {
            this.asyncProcessor = asyncProcessor;
        }

        /// <summary>
        /// Scanning is deferred to a coroutine because the quest system may not have loaded yet.
        /// Listeners registered here are removed in Dispose.
        /// </summary>
        public void Initialize()
        {
            asyncProcessor.StartCoroutine(CoInitialize());
            questSystem.onQuestAdded += OnQuestAdded;
            questSystem.onQuestRemoved += OnQuestRemoved;
            
            onStateDecorateBeginSignal.Listen(OnStateDecorateBegin);
            onStateDecorateFinishSignal.Listen(OnStateDecorateFinish);
        }

        public void Dispose()
        {
            questSystem.onQuestAdded -= OnQuestAdded;
            questSystem.onQuestRemoved -= OnQuestRemoved;
            
            onStateDecorateBeginSignal.Unlisten(OnStateDecorateBegin);
            onStateDecorateFinishSignal.Unlisten(OnStateDecorateFinish);
        }

        /// <summary>
        /// Called with the id of the quest whose decoration is starting. It hides every game NPC
        /// before placing the cinematic NPCs listed in that quest's model.
        /// </summary>
        void OnStateDecorateBegin(string questId)
        {
            gameNpcsController.ActivateNpcs(false);
            
            if(Debug.isDebugBuild)
            {
                Debug.Log("OnStateDecorateBegin: " + questId);
            }
            
            ActivateCinematicsNpcs(questId);
            ActivateGamePlayer(false);
        }
        
        /// <summary>
        /// The scan rebuilds game NPCs from current quest state, which may have changed during the
        /// cinematic.
        /// </summary>
        void OnStateDecorateFinish(string questId)
        {
            DeactivateCinematicNpcs();
            ScanActiveQuests();
            ActivateGamePlayer(true);
        }

        void RepositionGamePlayer()
        {
            if (!cinematicsNpcsController.HasNpc(GameConstants.NpcId.Amelia))
            {
                return;
            }
            
            var ameliaNpc = cinematicsNpcsController.GetNpcInstance(GameConstants.NpcId.Amelia);
            player.TeleportTo(ameliaNpc.IsoTransform.Position);
        }
        
        void ActivateGamePlayer(bool isActivate)
        {
            player.gameObject.SetActive(isActivate);
            fairy.gameObject.SetActive(isActivate);
        }

        void ActivateCinematicsNpcs(string questId)
        {
            // Each CinematicNpcDatas entry is set up and activated on the cinematics controller,
            // creating instances on first use.
            var questModel = questDatabase.GetQuestModel(questId);
            
            for (var i = 0; i < questModel.CinematicNpcDatas.Count; i++)
            {
                cinematicsNpcsController.SetupNpc(questModel.CinematicNpcDatas[i]);
            }
        }

        void DeactivateCinematicNpcs()
        {
            cinematicsNpcsController.ActivateNpcs(false);
        }
        
        /// <summary>
        /// Hides every game NPC first, so any NPC not referenced by an active quest stays hidden
        /// after the scan.
        /// </summary>
        void ScanActiveQuests()
        {
            if(Debug.isDebugBuild)
            {
                Debug.Log("Scan Active Quests");
            }
            
            gameNpcsController.ActivateNpcs(false);
            
            // Holds at most one entry per NPC id; the first quest that names an id decides which
            // data is used.
            var activeNpcDatas = new List<NpcData>();
            var activeQuests = questSystem.GetAllActiveQuests();
            var latestUnlockedArea = areasManager.GetLastUnlockedArea();

            for (var i = 0; i < activeQuests.Count; i++)
            {
                var quest = questDatabase.GetQuestModel(activeQuests[i].questId);
                
                if (quest.ActiveNpcs == null)
                {
                    continue;
                }
                
                for (var j = 0; j < quest.ActiveNpcs.Length; j++)
                {
                    // ActiveNpcs holds enum member names as strings; Enum.Parse throws
                    // ArgumentException for a name that is not a NpcId member.
                    var activeNpcId = (GameConstants.NpcId) Enum.Parse(typeof(GameConstants.NpcId), quest.ActiveNpcs[j]);

                    // Skips ids already collected. If quest A lists two ids and quest B repeats
                    // one of them, each NPC is set up once.
                    if (activeNpcDatas.Exists(d => d.Id == activeNpcId))
                    {
                        continue;
                    }

                    // NPC placement comes only from the most recently unlocked area; ids with no
                    // data there are skipped and stay hidden.
                    var npcData = latestUnlockedArea.GetNpcData(activeNpcId);

                    if (npcData == null)
                    {
                        continue;
                    }
                    
                    activeNpcDatas.Add(latestUnlockedArea.GetNpcData(activeNpcId));
                }
            }

            for (var i = 0; i < activeNpcDatas.Count; i++)
            {
                gameNpcsController.SetupNpc(activeNpcDatas[i]);
            }
        }
        
        void OnQuestAdded(string questId, global::Dreamscapes.Quest.Quest quest)
        {
        }

        void OnQuestRemoved(string questId)
        {
        }

        /// <summary>
        /// Polls once per frame until IsLoaded is true, then runs the initial scan.
        /// </summary>
        IEnumerator CoInitialize()
        {
            while (!questSystem.IsLoaded)
            {
                yield return null;
            }

            ScanActiveQuests();
        }
    }
}
