/*
 * Defines two ScriptableObject tutorial assets. One is a leveled sequence gated by a level number
 * and a comparer. The other is a swap step naming two board positions, optional expected tiles,
 * match candidates, extra highlights and hand-animation settings. GameplayTutorialManager loads
 * the sequences from Resources and checks swap steps against the live board.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fentaza.Dreamscapes
{
	[CreateAssetMenu(menuName = "Match 3/Tutorial Sequence Data/Leveled Tutorial Sequence Data", fileName = "Leveled Tutorial Data", order = 8)]
	public class LeveledTutorialSequenceData : TutorialSequenceData
	{
		public TextAsset levelData;
		public int levelNumber; //The level this tutorial shows up (equal or More or Less) than/to the player level progress
		public TutorialLevelComparer tutorialLevelComparer;
	}

	[CreateAssetMenu(menuName = "Match 3/Tutorial Data/Swap Tutorial Data", fileName = "Swap Tutorial Data", order = 8)]
	public class SwapTutorialData : TutorialData
	{
		public Vector2 swapTile1;
		public Vector2 swapTile2;
		public TileData expectedTileSwap1;
		public TileData expectedTileSwap2;
		public bool useSwap = true;
		public List<Vector2> matchCandidates;
		public List<Vector2> additionalHighlight;

		[Header("Hand Swap")]
		public GameObject handPrefab;
		public Vector3 originOffset;
		public Vector3 targetOffset;

		public bool SwapTileSame
		{
			get
			{
				// Exact Vector2 comparison; when it is true, GameplayTutorialManager skips the
				// candidate and expected-tile checks.
				return swapTile1.Equals(swapTile2);
			}
		}
	}
}
