/*
 * Moves one injected cinematic target Transform to the XY centroid of some decoration objects, or
 * to a given point, and applies a quest id to each decoration's active quest state. Both target
 * overloads reposition and return the same Transform.
 */
using System;
using Zenject;
using UnityEngine;


namespace Fentaza.Dreamscapes.Environment
{
    public class DecorationUtils
    {
        [Inject(Id = "CinematicTarget")]
        private Transform cinematicTarget;

        public Transform CreateCinematicsTarget(DecorationObject[] decorationObjects)
        {
            // Rejecting an empty array avoids the divide-by-zero below, which would give NaN
            // coordinates.
            if (decorationObjects.Length == 0)
            {
                throw new Exception("Failed to create cinematics target, decorationObjects is empty");
            }

            Vector2 cinematicTargetPos = Vector2.zero;

            for (var i = 0; i < decorationObjects.Length; i++)
            {
                var pos = decorationObjects[i].transform.position;
                cinematicTargetPos += new Vector2(pos.x, pos.y);
            }

            cinematicTargetPos /= decorationObjects.Length;
            // The Vector2 widens with z = 0, so objects at (0,0) and (4,2) give (2,1,0).
            cinematicTarget.transform.position = cinematicTargetPos;

            return cinematicTarget;        
        }

        public Transform CreateCinematicsTarget(Vector3 position)
        {
            cinematicTarget.transform.position = position;
            return cinematicTarget;
        }

        public void SetDecorationObjectsActiveQuest(DecorationObject[] decorationObjects, string questId)
        {
            for (var i = 0; i < decorationObjects.Length; i++)
            {
                var obj = decorationObjects[i];

                obj.SetActiveQuestState(questId);
            }
        }
    }
}
