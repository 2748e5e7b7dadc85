/*
 * Builds and runs the in-level match-three tutorial. Initialize resets the bookkeeping flags to
 * "no tutorial". When tutorials are enabled, it queues the steps of every leveled sequence that is
 * not yet done and whose level rule matches the player's level, and it collects entity-specific
 * tutorials for entity types present on the board. Each ShowingTutorial call takes one step,
 * checks a swap step against the live board, lets only its tile pair be selected, and shows it.
 * When the queue is empty or a swap step fails, FinishTutorial restores board input and the back
 * button and records the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;

public class GameplayTutorialManager : IInitializable
{
	[Inject]
	CanvasTutorialStep _canvasTutorialStep;

	[Inject]
	LevelData _levelData;

	[Inject]
	MatchThreeSpecialSetting _specialSetting;

	[Inject]
	MatchThreeBoard _board;

	[Inject]
	BoardPool _boardPool;

	[Inject]
	SolutionTracker _solutionTracker;

	[Inject]
	TutorialEndSignal _tutoralEndSignal;

	[Inject]
	MatchThreeTutorialSequenceStartSignal _matchThreeTutorialSequenceStartSignal;

	[Inject]
	MatchThreeTutorialSequenceFinishedSignal _matchThreeTutorialSequenceFinishedSignal;

	[Inject]
	Fentaza.Dreamscapes.PlayerLevelProgressSystem playerLevelProgressSystem;

	[Inject]
	Fentaza.Dreamscapes.PlayerStateData playerStateData;

	[Inject]
	Fentaza.Dreamscapes.PlayerTutorialDataMutator playerTutorialDataMutator;

	[Inject]
	Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;

	[Inject]
	Fentaza.Dreamscapes.BookKeepingUiData bookKeepingUIData;

	[Inject]
	Fentaza.Dreamscapes.BookKeepingTutorialData bookKeepingTutorialData;

	/// <summary>
	/// Steps shown so far; zero means the next ShowingTutorial call opens the sequence and fires
	/// the start signal.
	/// </summary>
	private int currentStepCount = 0;
	/// <summary>
	/// If several sequences match, this holds the last one found, while the queue holds the steps
	/// of all of them in load order.
	/// </summary>
	public LeveledTutorialSequenceData leveledTutorialSequence { get; private set; }
	public List<EntitySpecificTutorialData> entitySpecficTutorialDataList;
	Queue<TutorialData> tutorialData;

	public void Initialize()
	{
		tutorialData = new Queue<TutorialData> ();
		currentStepCount = 0;
		entitySpecficTutorialDataList = new List<EntitySpecificTutorialData> ();

		// Defaults mean "no tutorial"; InitLeveledTutorialData sets tutorialEnd false and
		// hasLevelTutorial true only when at least one step was queued.
		bookKeepingMatchThreeData.tutorialEnd = true;
		bookKeepingMatchThreeData.hasUnseenEntityTutorial = false;
		bookKeepingMatchThreeData.hasLevelTutorial = false;
		bookKeepingMatchThreeData.unseenTutorialIndex = -1;

		if (_specialSetting.enableTutorial)
		{
			InitLeveledTutorialData();
			InitEntitySpecificTutorialData();
		}
	}

	void InitLeveledTutorialData()
	{
		// Special levels never get leveled tutorials, though entity-specific ones are still
		// collected.
		if (_levelData.IsSpecialLevel) return;

		LeveledTutorialSequenceData[] loadedTutorialData = Resources.LoadAll<LeveledTutorialSequenceData>("ScriptableObject/Tutorial Data");
		for (int i = 0, arrayLength = loadedTutorialData.Length; i < arrayLength; i++)
		{
			if (!playerTutorialDataMutator.IsMatchThreeTutorialDone(loadedTutorialData[i].name))
			{
				bool tutorialAvailable = false;
				// Example: levelNumber 5 with GREATER_THAN matches player level 6 but not 5, while
				// EQUAL_OR_GREATER_THAN matches both; any other comparer value leaves the tutorial
				// unavailable.
				switch (loadedTutorialData[i].tutorialLevelComparer)
				{
					case TutorialLevelComparer.EQUAL_TO:
						tutorialAvailable = (playerLevelProgressSystem.GetLevelValue() == loadedTutorialData[i].levelNumber);
						break;

					case TutorialLevelComparer.EQUAL_OR_GREATER_THAN:
						tutorialAvailable = (playerLevelProgressSystem.GetLevelValue() >= loadedTutorialData[i].levelNumber);
						break;

					case TutorialLevelComparer.GREATER_THAN:
						tutorialAvailable = (playerLevelProgressSystem.GetLevelValue() > loadedTutorialData[i].levelNumber);
						break;
				}

				if (tutorialAvailable)
				{
					leveledTutorialSequence = loadedTutorialData[i];
					for (int j = 0, tutorialDataListSize = loadedTutorialData[i].tutorialDataList.Count; j < tutorialDataListSize; j++)
					{
						tutorialData.Enqueue(loadedTutorialData[i].tutorialDataList[j]);
					}
				}
			}
		}

		if (tutorialData.Count > 0)
		{
			bookKeepingMatchThreeData.tutorialEnd = false;
			bookKeepingMatchThreeData.hasLevelTutorial = true;
		}
	}

	void InitEntitySpecificTutorialData()
	{
		_boardPool.CheckGlobalEntityType();

		EntitySpecificTutorialData[] loadedData = Resources.LoadAll<EntitySpecificTutorialData>("ScriptableObject/Tutorial Data/Entity Specific Tutorial");
		for (int i = 0, arrayLength = loadedData.Length; i < arrayLength; i++)
		{
			if (_boardPool.BoardHasEntityType(loadedData[i].expectedEntityData))
			{
				entitySpecficTutorialDataList.Add(loadedData[i]);
				// Every tutorial whose entity is on the board is listed. unseenTutorialIndex ends
				// up as the list index of the last unseen one, which is then passed to
				// ClearMatchThreeTutorial, the same call FinishTutorial makes for a finished
				// sequence.
				if(!playerTutorialDataMutator.IsMatchThreeTutorialDone(loadedData[i].name))
				{
					bookKeepingMatchThreeData.unseenTutorialIndex = entitySpecficTutorialDataList.Count - 1;
					bookKeepingMatchThreeData.hasUnseenEntityTutorial = true;
					playerTutorialDataMutator.ClearMatchThreeTutorial(loadedData[i].name);
				}
			}
		}
	}

	public void ShowingTutorial()
	{
		if (_specialSetting.enableTutorial)
		{
			int tutorialCount = tutorialData.Count;
			if (tutorialCount > 0)
			{
				if (currentStepCount == 0)
				{
					_matchThreeTutorialSequenceStartSignal.Fire(leveledTutorialSequence);
				}

				TutorialData currentTutorialData = tutorialData.Dequeue();
				currentStepCount++;

				// All tiles are locked here; only a swap step's two tiles are made selectable
				// again below, so other steps leave the whole board locked.
				_board.SetAllTileSelectable(false);
				if (currentTutorialData is SwapTutorialData)
				{
					try
					{
						SwapTutorialData swapTutorialData = (SwapTutorialData)currentTutorialData;
						// The Vector2 coordinates are truncated to ints and used as the first and
						// second board index.
						Tile swapTile1 = _board[(int)swapTutorialData.swapTile1.x][(int)swapTutorialData.swapTile1.y].tile;
						Tile swapTile2 = _board[(int)swapTutorialData.swapTile2.x][(int)swapTutorialData.swapTile2.y].tile;

						// When both swap positions are the same, the candidate and expected-tile
						// checks are skipped.
						if (!swapTutorialData.SwapTileSame)
						{
							bool tutorialValid = true;
							// Every match candidate must be the same tile as one of the two swap
							// tiles, and the first mismatch invalidates the step; an empty list
							// keeps it valid.
							for (int i = 0; i < swapTutorialData.matchCandidates.Count; i++)
							{
								Tile matchCandidateTile = _board[(int)swapTutorialData.matchCandidates[i].x][(int)swapTutorialData.matchCandidates[i].y].tile;
								if (swapTile1.IsTileSame(matchCandidateTile) || swapTile2.IsTileSame(matchCandidateTile))
								{
									tutorialValid = true;
								}
								else
								{
									tutorialValid = false;
									break;
								}
							}

							// A null expected TileData accepts any entity at that swap position.
							if (swapTutorialData.expectedTileSwap1 != null && !swapTile1.entityBehaviourData.entityData.Equals(swapTutorialData.expectedTileSwap1))
							{
								tutorialValid = false;
							}

							if (swapTutorialData.expectedTileSwap2 != null && !swapTile2.entityBehaviourData.entityData.Equals(swapTutorialData.expectedTileSwap2))
							{
								tutorialValid = false;
							}

							// A failed check discards the remaining steps and ends the tutorial
							// with a NO result.
							if (!tutorialValid)
							{
								Debug.Log("Tutorial Swap Not Valid");
								tutorialData.Clear();

								bookKeepingTutorialData.Tutorial_SetTutorialResult(Fentaza.Dreamscapes.AnalyticsConst.TutorialResult.NO);
								FinishTutorial();
								return;
							}
						}

						swapTile1.SetSelectable(true);
						swapTile2.SetSelectable(true);
						SwapTilePair swapTilePair = new SwapTilePair(swapTile1, swapTile2);
						_solutionTracker.SetChosenPair(swapTilePair, true);
					}
					catch (System.Exception)
					{
						Debug.Log("Tutorial Swap Not Valid");
						tutorialData.Clear();

						bookKeepingTutorialData.Tutorial_SetTutorialResult(Fentaza.Dreamscapes.AnalyticsConst.TutorialResult.NO);
						FinishTutorial();
						return;
					}
				}

				_canvasTutorialStep.SetTutorial(currentTutorialData);
				bookKeepingUIData.IsBackButtonEnabled = false;
			}
			else if(!bookKeepingMatchThreeData.tutorialEnd)
			{
				bookKeepingTutorialData.Tutorial_SetTutorialResult(Fentaza.Dreamscapes.AnalyticsConst.TutorialResult.YES);
				FinishTutorial();
			}
		}
	}

	/// <summary>
	/// Shared exit for success and failure: marks the end, fires the end signal, records and
	/// announces the leveled sequence if one matched, then hides the step and restores tile
	/// selection and the back button.
	/// </summary>
	void FinishTutorial()
	{
		bookKeepingMatchThreeData.tutorialEnd = true;
		_tutoralEndSignal.Fire();

		// Null when no leveled sequence matched, for example when only entity-specific tutorials
		// were found.
		if (leveledTutorialSequence != null)
		{
			playerTutorialDataMutator.ClearMatchThreeTutorial(leveledTutorialSequence.name);
			_matchThreeTutorialSequenceFinishedSignal.Fire(leveledTutorialSequence);
		}

		_canvasTutorialStep.HideTutorial();
		_board.SetAllTileSelectable(true);
		bookKeepingUIData.IsBackButtonEnabled = true;
	}
}
