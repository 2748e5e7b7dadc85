/*
 * Asset listing tutorial data entries in order as one sequence, created from the editor's asset
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [CreateAssetMenu (menuName = "Match 3/Tutorial Sequence Data/Tutorial Sequence Data", fileName = "Leveled Tutorial Data", order = 7)]
    public class TutorialSequenceData : ScriptableObject
    {
        public List<TutorialData> tutorialDataList;
    }
}
