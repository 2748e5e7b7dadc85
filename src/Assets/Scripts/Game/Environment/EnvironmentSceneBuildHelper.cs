/*
 * Editor helper that rebuilds the target node container from the isometric positions of the nodes
 * under each map source's NodesContainer. Each source node becomes an empty GameObject at the
 * matching Unity-space position. The component destroys itself on Awake, so it does nothing at
 * runtime.
 */
using Assets.UltimateIsometricToolkit.Scripts.Core;
using AdvancedInspector;
using Vellaro.Extensions;
using Pathfinding;
using SRF;
using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using Slate;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentSceneBuildHelper : MonoBehaviour
    {
        private const string NodesContainerName = "NodesContainer";

        [SerializeField, Group("Nodes")]
        private Transform nodesContainerTarget;

        [SerializeField]
        private System.Collections.Generic.List<Transform> mapSources;

        [SerializeField]
        private AstarPath astarPath;

        public void Move()
        {
            // Clearing first means running Move again rebuilds the nodes rather than duplicating
            // them.
            nodesContainerTarget.DestroyChildrenImmediate();
            for(int i = 0;i < mapSources.Count; i++)
            {   
                var sourceNodesContainer = mapSources[i].Find(NodesContainerName);

                var nodes = sourceNodesContainer.GetChildren();

                foreach(Transform node in nodes)
                {
                    // Every child of a NodesContainer must carry an IsoTransform; its iso position
                    // also becomes the new object's name.
                    var p = node.gameObject.GetComponent<IsoTransform>().Position;
                    GameObject obj = new GameObject($"Node {p}");
                    obj.transform.position = Isometric.IsoToUnitySpace(p);
                    obj.transform.SetParent(nodesContainerTarget,true);                     
                }
            }
                
        }

        private void Awake()
        {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }
    }

}
