/*
 * Records which decorations the player bought and which decoration index is chosen for each quest,
 * both held on the injected PlayerDecorationData. A purchase is stored as the text questId, a
 * dash, then the index. The chosen indexes live in a dictionary keyed by quest id.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Zenject;

namespace Fentaza.Dreamscapes
{
	public class PlayerDecorationDataMutator
	{
		[Inject]
		PlayerDecorationData playerDecorationData;

		/// <summary>
		/// Replaces the stored collection reference. The HashSet overload wraps its items in a new
		/// collection.
		/// </summary>
		public void SetPlayerPurchasedDecoration(ObscuredStringReactiveCollection val)
		{
			playerDecorationData.purchasedDecorations = val;
		}
		public void SetPlayerPurchasedDecoration(HashSet<string> val)
		{
			playerDecorationData.purchasedDecorations = new ObscuredStringReactiveCollection(val);
		}

		/// <summary>
		/// Adds each id at most once, e.g. quest q1 with index 2 is stored as q1-2.
		/// </summary>
		public void PurchaseDecoration(string questId, int index)
		{
			if(IsDecorationPurchased(questId, index))
			{
				return;
			}
			string id = GetDecorationId(questId, index);
			playerDecorationData.purchasedDecorations.Add(id);
		}

		public bool IsDecorationPurchased(string questId, int index)
		{
			string id = GetDecorationId(questId, index);
			return playerDecorationData.purchasedDecorations.Contains(id);
		}

		public void SetPlayerDecorationIndexes(Dictionary<string, int> decorationIndexes)
		{
			playerDecorationData.DecorationsIndexes = decorationIndexes;
		}

		/// <summary>
		/// A missing quest gets index 0, which is stored as well as returned, and debug builds log
		/// a warning.
		/// </summary>
		public int GetDecorationIndex(string questId)
		{
			if(!playerDecorationData.DecorationsIndexes.ContainsKey(questId))
			{
				playerDecorationData.DecorationsIndexes[questId] = 0;
				if(UnityEngine.Debug.isDebugBuild)
				{
					UnityEngine.Debug.LogWarning("Decoration index for "+questId+" not found");
				}
			}
			return playerDecorationData.DecorationsIndexes[questId];
		}

		/// <summary>
		/// Inserts or overwrites, so the last saved index for a quest wins.
		/// </summary>
		public void SaveDecorationIndex(string questId, int index)
		{
			if(playerDecorationData.DecorationsIndexes.ContainsKey(questId))
			{
				playerDecorationData.DecorationsIndexes[questId] = index;
			}
			else
			{
				playerDecorationData.DecorationsIndexes.Add(questId, index);
			}
		}

		private string GetDecorationId(string questId, int index)
		{
			return questId+"-"+index;
		}
	}
}
