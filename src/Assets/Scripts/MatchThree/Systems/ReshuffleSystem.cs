/*
 * Rebuilds a match-three board that has run out of moves, choosing a flip-mechanic path or a
 * swap-mechanic path from the settings. Both paths run as coroutines and hold isShuffling for
 * their whole run, so a second request is ignored. The flip path groups reshufflable tiles by
 * TileData and plants moves by swapping tiles of a source's flip-pair data next to a source tile;
 * when no flip pairs exist, it rewrites neighbour TileData instead. The swap path shrinks tiles
 * ring by ring, swaps the whole board randomly, plants moves into pair lists supplied by the
 * tiles, breaks up ready-made matches and grows the tiles back. Both paths end by calling
 * AnimateTime on the running system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;
using Audio = Fentaza.Dreamscapes.Audio;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;

/// <summary>
/// BaseSystem's ExecuteSystem hook and the public Reshuffle both lead here. All collaborators
/// arrive by Zenject injection, so the system only works once the container has filled these
/// fields.
/// </summary>
public class ReshuffleSystem : BaseSystem {
	[Inject] private MatchThreeSetting _matchThreeSetting;
	[Inject] private GameController _gameController;
	/// <summary>
	/// Supplies Row and Column for the board scans and the ring animation, and random TileData for
	/// the swap fallback.
	/// </summary>
	[Inject] private LevelData _newLevelData;
	[Inject] private MatchThreeBoard grids;
	[Inject] private BoardPool boardPool;

	[Inject] private CoroutineManager _coroutineManager;
	[Inject] private SolutionCheckerSystem _solutionCheckerSystem;
	[Inject] private MatchThreeRunningSystem _matchThreeRunningSystem;

	[Inject] private MatchThreeSignal.ReshuffleBeginSignal onReshuffleBegin;
	[Inject] private MatchThreeSignal.ReshuffleEndSignal onReshuffleEnd;

	/// <summary>
	/// Set from the start of either coroutine until its end. Reshuffle returns early while it is
	/// true, and other systems can check it.
	/// </summary>
	public bool isShuffling = false;
	protected override void ExecuteSystem () {
		Reshuffle ();
	}

	/// <summary>
	/// Plays the reshuffle sound, then starts the coroutine for the mechanic type. For a type other
	/// than FLIP or SWAP the sound still plays but no coroutine is started.
	/// </summary>
	public void Reshuffle() {
		if (isShuffling) return;
		Audio.AudioControlManager.Instance.sfxManager.PlayReshuffleSound ();
		if (_matchThreeSetting.mechanicType == MechanicType.FLIP) {
			_coroutineManager.StartCoroutine (Reshuffling ());
		} else if (_matchThreeSetting.mechanicType == MechanicType.SWAP) {
			_coroutineManager.StartCoroutine (ReshufflingSwap ());
		}


	}
		
	/// <summary>
	/// Flip-mechanic reshuffle. It scans the board and picks source groups whose flip pair is also
	/// on the board. Each round it plans up to two swaps that bring flip-pair tiles beside a random
	/// source tile. No swap runs until all rounds are planned.
	/// </summary>
	IEnumerator Reshuffling(){
		
		Debug.Log ("RESHUFFLING");
		isShuffling = true;
		_gameController.ChangeGameState (GameState.ON_RESHUFFLE);

		int row = _newLevelData.Row;
		int column = _newLevelData.Column;
		List<Tile> reshuffleCandidate = new List<Tile> ();
		// Keyed by TileData, each list holding every candidate tile of that data.
		// chosenMoveCandidate later stores these same List objects, not copies, so removing a tile
		// from a chosen list also removes it here.
		Dictionary<TileData, List<Tile>> reshuffleMoveCandidate = new Dictionary<TileData, List<Tile>> ();
		Dictionary<TileData, List<Tile>> chosenMoveCandidate = new Dictionary<TileData, List<Tile>> ();
		for (int i = 0; i < column; i++) {
			
			// grids is indexed by column first, then by row within that column.
			List<GridTile> colGrid = grids[i];
			for (int j = 0; j < row; j++) {
				
				if (colGrid[j].HasTile () && colGrid [j].tile.IsValidForReshuffle()) {
					reshuffleCandidate.Add (colGrid [j].tile);
					TileData cand = colGrid [j].tile.tileData;
					if (!reshuffleMoveCandidate.ContainsKey (cand)) {
						reshuffleMoveCandidate.Add (cand, new List<Tile> ());
					}
					reshuffleMoveCandidate [cand].Add (colGrid [j].tile);
				}
				// Suspends once per cell, empty or not, so a 9×9 board suspends 81 times before
				// any tile is chosen.
				yield return null;
			}
		}
		int chosenMoveCandidateCount = 0;
		foreach (KeyValuePair<TileData, List<Tile>> cand in reshuffleMoveCandidate) {
			TileData reversedCandKey = _matchThreeSetting.GetFlipPair (cand.Key);
			if (reversedCandKey != null) {
				// A source group qualifies only when its flip-pair group exists with at least two
				// tiles, enough to fill both cells beside the source. chosenMoveCandidateCount
				// totals the tiles in the qualifying source groups.
				if (reshuffleMoveCandidate.ContainsKey (reversedCandKey) && !chosenMoveCandidate.ContainsKey (cand.Key) && cand.Value.Count >= 1 && reshuffleMoveCandidate [reversedCandKey].Count >= 2) {
					chosenMoveCandidate.Add (cand.Key, cand.Value);
					chosenMoveCandidateCount += cand.Value.Count;
				}
			}
		}
		// Integer division gives one move per six source tiles, rounded up: 1 to 6 tiles give 1, 7
		// to 12 give 2, and 13 give 3. The Min below caps the result at three.
		int desiredSolution = (chosenMoveCandidateCount - 1) / 6 + 1;

		if (chosenMoveCandidate.Count > 0) {
			desiredSolution = Mathf.Min(desiredSolution,3);
			Debug.Log ("Reshuffle Move : " + desiredSolution);
			SwapTilePairList swapPairs = new SwapTilePairList ();
			int randSrcCand = 0;
			for (int chosenCounter = 0; chosenCounter < desiredSolution; chosenCounter++) {
				if (chosenMoveCandidate.Count > 0) {
					TileData randSrcData = null;
					// A Dictionary has no index access, so the random key is found by walking the
					// enumeration to the chosen position.
					randSrcCand = Random.Range (0, chosenMoveCandidate.Count);
					int candCounter = 0;
					foreach (KeyValuePair<TileData, List<Tile>> cand in chosenMoveCandidate) {
						if (candCounter == randSrcCand) {
							randSrcData = cand.Key;
							break;
						}
						candCounter++;
					}
					TileData randDstData = _matchThreeSetting.GetFlipPair (randSrcData);
					if (randSrcData != null && reshuffleMoveCandidate.ContainsKey (randDstData)) {
						// The chosen list is shared with reshuffleMoveCandidate, so this removal
						// takes the source out of both. When it was the last tile of its data, the
						// key is dropped from both dictionaries.
						Tile randSrc = chosenMoveCandidate [randSrcData] [Random.Range (0, chosenMoveCandidate [randSrcData].Count)];
						chosenMoveCandidate [randSrcData].Remove (randSrc);
						if (chosenMoveCandidate [randSrcData].Count == 0) {
							chosenMoveCandidate.Remove (randSrcData);
							reshuffleMoveCandidate.Remove (randSrcData);
						}
						// Searches horizontally first. With a valid left neighbour it aims for the
						// cells left and right of the source, or, when the right cell is empty,
						// the two cells to the left. Otherwise it tries the right neighbour and
						// the one beyond it. An existing but invalid second neighbour clears only
						// the second slot in the left case, and both slots in the right case.
						Tile randSrcNeighbourRight = randSrc.GetNeighbourTile (NeighbourDirection.LEFT , Tile.TileCompareOption.ALL);
						Tile randSrcNeighbourRight2 = null;
						if (randSrcNeighbourRight != null && randSrcNeighbourRight.IsSelfValidForReshuffle()) {
							randSrcNeighbourRight2 = randSrc.GetNeighbourTile(NeighbourDirection.RIGHT , Tile.TileCompareOption.ALL);
							if (randSrcNeighbourRight2 == null) {
								randSrcNeighbourRight2 = (randSrcNeighbourRight.GetNeighbourTile (NeighbourDirection.LEFT , Tile.TileCompareOption.ALL));
								if (randSrcNeighbourRight2 != null && !randSrcNeighbourRight2.IsSelfValidForReshuffle ()) {
									randSrcNeighbourRight2 = null;
								}
							} else if (!randSrcNeighbourRight2.IsSelfValidForReshuffle()) {
								randSrcNeighbourRight2 = null;
							}
						} else {
							randSrcNeighbourRight = randSrc.GetNeighbourTile (NeighbourDirection.RIGHT , Tile.TileCompareOption.ALL);
							if (randSrcNeighbourRight != null && randSrcNeighbourRight.IsSelfValidForReshuffle()) {
								randSrcNeighbourRight2 = randSrcNeighbourRight.GetNeighbourTile (NeighbourDirection.RIGHT , Tile.TileCompareOption.ALL);
								if (randSrcNeighbourRight2 != null && !randSrcNeighbourRight2.IsSelfValidForReshuffle()) {
									randSrcNeighbourRight = null;
									randSrcNeighbourRight2 = null;
								}
							} else {
								randSrcNeighbourRight = null;
								randSrcNeighbourRight2 = null;
							}
						}
						// If either horizontal slot is empty, the horizontal result is discarded
						// and the same pattern is tried vertically with TOP and BOTTOM. A partial
						// vertical result can still leave just one slot filled.
						if (randSrcNeighbourRight == null || randSrcNeighbourRight2 == null) {
							randSrcNeighbourRight = randSrc.GetNeighbourTile (NeighbourDirection.TOP , Tile.TileCompareOption.ALL);
							randSrcNeighbourRight2 = null;
							if (randSrcNeighbourRight != null && randSrcNeighbourRight.IsSelfValidForReshuffle()) {
								randSrcNeighbourRight2 = randSrc.GetNeighbourTile(NeighbourDirection.BOTTOM , Tile.TileCompareOption.ALL);
								if (randSrcNeighbourRight2 == null) {
									randSrcNeighbourRight2 = (randSrcNeighbourRight.GetNeighbourTile (NeighbourDirection.TOP , Tile.TileCompareOption.ALL));
									if (randSrcNeighbourRight2 != null && !randSrcNeighbourRight2.IsSelfValidForReshuffle ()) {
										randSrcNeighbourRight2 = null;
									}
								} else if (!randSrcNeighbourRight2.IsSelfValidForReshuffle ()) {
									randSrcNeighbourRight2 = null;
								}
							} else {
								randSrcNeighbourRight = randSrc.GetNeighbourTile (NeighbourDirection.BOTTOM , Tile.TileCompareOption.ALL);
								if (randSrcNeighbourRight != null && randSrcNeighbourRight.IsSelfValidForReshuffle()) {
									randSrcNeighbourRight2 = randSrcNeighbourRight.GetNeighbourTile (NeighbourDirection.BOTTOM , Tile.TileCompareOption.ALL);
									if (randSrcNeighbourRight2 != null && !randSrcNeighbourRight2.IsSelfValidForReshuffle ()) {
										randSrcNeighbourRight = null;
										randSrcNeighbourRight2 = null;
									}
								} else {
									randSrcNeighbourRight = null;
									randSrcNeighbourRight2 = null;
								}
							} 
						}
						// Reserved neighbours are taken out of the candidate groups so they cannot
						// be drawn later as destination tiles. A group emptied this way is dropped
						// from both dictionaries.
						if (randSrcNeighbourRight != null && reshuffleMoveCandidate.ContainsKey(randSrcNeighbourRight.tileData)) {
							if (reshuffleMoveCandidate [randSrcNeighbourRight.tileData].Contains (randSrcNeighbourRight)) {
								reshuffleMoveCandidate [randSrcNeighbourRight.tileData].Remove (randSrcNeighbourRight);
							}
							if (randSrcNeighbourRight != null && reshuffleMoveCandidate [randSrcNeighbourRight.tileData].Count == 0) {
								reshuffleMoveCandidate.Remove (randSrcNeighbourRight.tileData);
								if (chosenMoveCandidate.ContainsKey (randSrcNeighbourRight.tileData)) {
									chosenMoveCandidate.Remove (randSrcNeighbourRight.tileData);
								}
							}
							// A neighbour already holding the flip-pair data needs no swap, so its
							// slot is cleared after it has been reserved.
							if (randSrcNeighbourRight.tileData.Equals (randDstData)) {
								randSrcNeighbourRight = null;
							}
						}
						if (randSrcNeighbourRight2 != null && reshuffleMoveCandidate.ContainsKey(randSrcNeighbourRight2.tileData)) {
							if (reshuffleMoveCandidate [randSrcNeighbourRight2.tileData].Contains (randSrcNeighbourRight2)) {
								reshuffleMoveCandidate [randSrcNeighbourRight2.tileData].Remove (randSrcNeighbourRight2);
							}
							if (randSrcNeighbourRight2 != null && reshuffleMoveCandidate [randSrcNeighbourRight2.tileData].Count == 0) {
								reshuffleMoveCandidate.Remove (randSrcNeighbourRight2.tileData);
								if (chosenMoveCandidate.ContainsKey (randSrcNeighbourRight2.tileData)) {
									chosenMoveCandidate.Remove (randSrcNeighbourRight2.tileData);
								}
							}
							if (randSrcNeighbourRight2.tileData.Equals (randDstData)) {
								randSrcNeighbourRight2 = null;
							}
						}
						// When both slots are filled but either neighbour has a decoration, the
						// round is abandoned. continue still advances chosenCounter, so the round
						// counts toward desiredSolution, and the source and neighbours stay
						// removed from the groups.
						if (randSrcNeighbourRight != null && randSrcNeighbourRight2 != null) {
							if (randSrcNeighbourRight.HasDecoration () || randSrcNeighbourRight2.HasDecoration ()) {
								Debug.Log ("How come u have decor 1:" + randSrcNeighbourRight.HasDecoration () + " || 2:" + randSrcNeighbourRight2.HasDecoration());
								continue;
							}
						}
						// One flip-pair tile is drawn per filled slot. randDst is drawn only when
						// the first slot is filled; randDstNeighbourRight only when the second
						// slot is filled and a tile remains. Removing a null randDst from the list
						// changes nothing.
						if (reshuffleMoveCandidate.ContainsKey (randDstData) && reshuffleMoveCandidate [randDstData].Count >= 1) {
							Tile randDst = null;
							if (randSrcNeighbourRight != null) {
								randDst = reshuffleMoveCandidate [randDstData] [Random.Range (0, reshuffleMoveCandidate [randDstData].Count)];
							}
							reshuffleMoveCandidate [randDstData].Remove (randDst);
							Tile randDstNeighbourRight = null;
							if (randSrcNeighbourRight2 != null && reshuffleMoveCandidate [randDstData].Count > 0) {								
								randDstNeighbourRight = reshuffleMoveCandidate [randDstData] [Random.Range (0, reshuffleMoveCandidate [randDstData].Count)];
								reshuffleMoveCandidate [randDstData].Remove (randDstNeighbourRight);
							}

							if (reshuffleMoveCandidate [randDstData].Count == 0) {
								reshuffleMoveCandidate.Remove (randDstData);
								if (chosenMoveCandidate.ContainsKey (randDstData)) {
									chosenMoveCandidate.Remove (randDstData);
								}
							}
							// Each pair moves a flip-pair tile into a neighbour cell. A pair is
							// skipped when both sides are the same tile or either side is null.
							if (randSrcNeighbourRight != null || randSrcNeighbourRight2 != null) {
								if (randDst != randSrcNeighbourRight && randDst != null && randSrcNeighbourRight != null) {
									swapPairs.AddPair (randDst, randSrcNeighbourRight);
								}
								if (randDstNeighbourRight != randSrcNeighbourRight2 && randDstNeighbourRight != null && randSrcNeighbourRight2 != null) {
									swapPairs.AddPair (randDstNeighbourRight, randSrcNeighbourRight2);
								}
							}
							Debug.Log ("Swapping");

						} else if (swapPairs.Count > 0) {
							Debug.Log ("Fail Swap");
						} else {
							// No pair has been planned in any round yet, so this round is not
							// counted and runs again with a fresh random source.
							chosenCounter--;
							Debug.Log ("Finding Solution");
						}
					} else {
						Debug.Log ("Why u no swap?");
					}
					// Another round runs only if some chosen source, whose flip pair is also a
					// chosen key, still has a tile and a flip-pair group of at least two.
					// Flip-pair groups found empty are dropped from both dictionaries.
					bool canAddOtherSolution = false;
					foreach (KeyValuePair<TileData, List<Tile>> cand in chosenMoveCandidate) {
						TileData reversedCandKey = _matchThreeSetting.GetFlipPair (cand.Key);
						if (reversedCandKey != null && chosenMoveCandidate.ContainsKey(reversedCandKey)) {
							if (cand.Value.Count >= 1 && reshuffleMoveCandidate [reversedCandKey].Count >= 2) {
								canAddOtherSolution = true;
							} else if (reshuffleMoveCandidate[reversedCandKey].Count == 0) {
								reshuffleMoveCandidate.Remove (reversedCandKey);
								if (chosenMoveCandidate.ContainsKey (reversedCandKey)) {
									chosenMoveCandidate.Remove (reversedCandKey);
								}
							}
						}
					}
					if (!canAddOtherSolution) {
						Debug.Log ("Sorry Mate! Only " + (chosenCounter + 1) + " Move Solution!");
						break;
					}
				}

			}
			// Swaps are applied only after planning, so every round plans against the board as it
			// was scanned.
			int swapCount = swapPairs.Count;
			for (int i = 0; i<swapCount; i++) {			
				swapPairs [i].SwapPosition (false);
			}
			// AddOnTiled receives the negated count of tiles in the planned pairs, as the swap
			// path does after its own swaps.
			boardPool.AddOnTiled (-swapPairs.TileCount ());

		} else {
			// No source group had a usable flip pair, so tile data is rewritten rather than moved.
			ReshuffleMagicFlip(reshuffleCandidate);
		}

		Debug.Log ("RESHUFFLING DONE");
		isShuffling = false;
		_matchThreeRunningSystem.AnimateTime ();
	}
	/// <summary>
	/// Fallback for the flip path. It picks one random candidate and sets two of its neighbours,
	/// horizontally and/or vertically, to the candidate's flip-pair TileData instead of moving
	/// tiles. With no candidates it only logs an error.
	/// </summary>
	void ReshuffleMagicFlip(List<Tile> reshuffleCandidate) {
		Debug.Log ("Reshuffle Magic!!");
		if (reshuffleCandidate.Count > 0) {
			Tile randNeighbourTest = reshuffleCandidate [Random.Range (0, reshuffleCandidate.Count)];
			int additional = 100;
			// Integer Random.Range excludes its upper bound, so randRange runs from 1 to 100 and
			// "> 50" below is an even chance. additional starts at 100, so the vertical step
			// always runs when the horizontal rewrite is skipped.
			int randRange = Random.Range (1, 101);
			// Tries left and right of the candidate, else the two cells to its left, else the
			// right neighbour and the one beyond. Both slots are cleared when no pattern completes
			// with valid tiles.
			Tile randNeighbourTestNeighbourRight = randNeighbourTest.GetNeighbourTile (NeighbourDirection.LEFT, Tile.TileCompareOption.ALL);
			Tile randNeighbourTestNeighbourRight2 = null;
			if (randNeighbourTestNeighbourRight != null && randNeighbourTestNeighbourRight.IsSelfValidForReshuffle()) {
				randNeighbourTestNeighbourRight2 = randNeighbourTest.GetNeighbourTile(NeighbourDirection.RIGHT , Tile.TileCompareOption.ALL);
				if (randNeighbourTestNeighbourRight2 == null || !randNeighbourTestNeighbourRight2.IsSelfValidForReshuffle()) {
					randNeighbourTestNeighbourRight2 = (randNeighbourTestNeighbourRight.GetNeighbourTile (NeighbourDirection.LEFT, Tile.TileCompareOption.ALL));
					if (randNeighbourTestNeighbourRight2 == null || !randNeighbourTestNeighbourRight2.IsSelfValidForReshuffle()) {
						randNeighbourTestNeighbourRight = null;
						randNeighbourTestNeighbourRight2 = null;
					}
				}
			} else {
				randNeighbourTestNeighbourRight = randNeighbourTest.GetNeighbourTile (NeighbourDirection.RIGHT, Tile.TileCompareOption.ALL);
				if (randNeighbourTestNeighbourRight != null && randNeighbourTestNeighbourRight.IsSelfValidForReshuffle()) {
					randNeighbourTestNeighbourRight2 = randNeighbourTestNeighbourRight.GetNeighbourTile (NeighbourDirection.RIGHT, Tile.TileCompareOption.ALL);
					if (randNeighbourTestNeighbourRight2 == null || !randNeighbourTestNeighbourRight2.IsSelfValidForReshuffle()) {
						randNeighbourTestNeighbourRight = null;
						randNeighbourTestNeighbourRight2 = null;
					}
				} else {
					randNeighbourTestNeighbourRight = null;
				}
			}
				
			// Rewrites horizontally only on a roll of 51 to 100 with both slots filled. It then
			// rerolls additional, so a vertical rewrite follows about half the time.
			if (randRange > 50 && randNeighbourTestNeighbourRight != null && randNeighbourTestNeighbourRight2 != null) {
				randNeighbourTestNeighbourRight.SetTileData (_matchThreeSetting.GetFlipPair (randNeighbourTest.tileData), false);
				randNeighbourTestNeighbourRight2.SetTileData (_matchThreeSetting.GetFlipPair (randNeighbourTest.tileData), false);
				additional = Random.Range (1, 101);
			}

			// Uses the same pattern with TOP and BOTTOM, and writes only when both slots are
			// filled.
			if (additional > 50) {
				Tile randNeighbourTestNeighbourLeft = randNeighbourTest.GetNeighbourTile (NeighbourDirection.TOP, Tile.TileCompareOption.ALL);
				Tile randNeighbourTestNeighbourLeft2 = null;
				if (randNeighbourTestNeighbourLeft != null && randNeighbourTestNeighbourLeft.IsSelfValidForReshuffle()) {
					randNeighbourTestNeighbourLeft2 = randNeighbourTest.GetNeighbourTile(NeighbourDirection.BOTTOM , Tile.TileCompareOption.ALL);
					if (randNeighbourTestNeighbourLeft2 == null || !randNeighbourTestNeighbourLeft2.IsSelfValidForReshuffle()) {
						randNeighbourTestNeighbourLeft2 = (randNeighbourTestNeighbourLeft.GetNeighbourTile (NeighbourDirection.TOP, Tile.TileCompareOption.ALL));
						if (randNeighbourTestNeighbourLeft2 == null || !randNeighbourTestNeighbourLeft2.IsSelfValidForReshuffle()) {
							randNeighbourTestNeighbourLeft = null;
							randNeighbourTestNeighbourLeft2 = null;
						}
					}
				} else {
					randNeighbourTestNeighbourLeft = randNeighbourTest.GetNeighbourTile (NeighbourDirection.BOTTOM , Tile.TileCompareOption.ALL);
					if (randNeighbourTestNeighbourLeft != null && randNeighbourTestNeighbourLeft.IsSelfValidForReshuffle()) {
						randNeighbourTestNeighbourLeft2 = randNeighbourTestNeighbourLeft.GetNeighbourTile (NeighbourDirection.BOTTOM , Tile.TileCompareOption.ALL);
						if (randNeighbourTestNeighbourLeft2 == null || !randNeighbourTestNeighbourLeft2.IsSelfValidForReshuffle()) {
							randNeighbourTestNeighbourLeft = null;
							randNeighbourTestNeighbourLeft2 = null;
						}
					} else {
						randNeighbourTestNeighbourLeft = null;
					}
				} 
				if (randNeighbourTestNeighbourLeft != null && randNeighbourTestNeighbourLeft2 != null) {
					randNeighbourTestNeighbourLeft.SetTileData (_matchThreeSetting.GetFlipPair (randNeighbourTest.tileData), false);
					randNeighbourTestNeighbourLeft2.SetTileData (_matchThreeSetting.GetFlipPair (randNeighbourTest.tileData), false);
				}
			}
		} else {
			Debug.LogError ("Cannot reshuffle. Give Up!");
		}
	}

	/// <summary>
	/// Swaps every self-valid tile with another random one, in disjoint pairs. A board with fewer
	/// than three such tiles is left unchanged.
	/// </summary>
	void ReshuffleSwapAllBoard() {
		List<Tile> tilePool = new List<Tile> ();

		grids.ExecuteActionOnAllTile (
			delegate (Tile obj) {
				if(obj != null && obj.IsSelfValidForReshuffle()) {
					tilePool.Add(obj);
				}
			}
		);
		int requiredTile = tilePool.Count;
		int tileToRemove = 3;
		if (requiredTile < tileToRemove) {
			return;
		}
		// Pairing needs an even count, so one random tile is dropped from an odd pool. For
		// example, 11 tiles become 10, giving five swaps and AddOnTiled(-10).
		if ((requiredTile % 2) != 0) {
			tilePool.RemoveAt (Random.Range(0,tilePool.Count));
		}
		requiredTile = tilePool.Count;
		// One SwapTilePair is reused for every swap; each SwapPosition call runs before the pair's
		// fields are overwritten.
		SwapTilePair tempPair = new SwapTilePair ();
		int randTileIndex = 0;
		while (tilePool.Count > 0) {
			randTileIndex = Random.Range (0, tilePool.Count);
			tempPair.tile1 = tilePool [randTileIndex];
			tilePool.RemoveAt (randTileIndex);

			randTileIndex = Random.Range (0, tilePool.Count);
			tempPair.tile2 = tilePool [randTileIndex];
			tilePool.RemoveAt (randTileIndex);
			tempPair.SwapPosition (true);
		}
		boardPool.AddOnTiled (-requiredTile);
	}

	/// <summary>
	/// Breaks up matches already on the board. Each match gets some tiles swapped with tiles of
	/// other data taken from outside every match and outside excludedPairs, then the checker runs
	/// again. It stops when no match remains or when trialCount passes 10, so at most 11 passes
	/// run.
	/// </summary>
	void RevalidateBoardForNoMatch(List<SwapTilePairList> excludedPairs = null) {
		Dictionary<TileData, List<Tile>> tilePool = new Dictionary<TileData, List<Tile>> ();
		List<TileData> tempKey = new List<TileData> ();
		SolutionList solList = _solutionCheckerSystem.GetAllMatch ();
		SwapTilePairList swapPairs = new SwapTilePairList();
		int trialCount = 0;
		int trialMax = 10;
		while (solList.Count > 0) {
			tilePool.Clear ();
			swapPairs.Clear ();
			grids.ExecuteActionOnAllTile (
				delegate (Tile obj) {
					// Pool tiles must be self-valid, in no current match and in no excluded pair
					// list. The return inside the delegate skips only this tile.
					if (obj.IsSelfValidForReshuffle() && !solList.ContainsTile(obj)) {
						if(excludedPairs != null) {
							for(int k=0; k<excludedPairs.Count; k++) {
								if(excludedPairs[k].ContainTile(obj)) {
									return;
								}
							}
						}
						if (!tilePool.ContainsKey (obj.tileData)) {
							tilePool.Add (obj.tileData, new List<Tile> ());
						}
						tilePool [obj.tileData].Add (obj);
					}
				}
			);
			for (int i = 0; i < solList.Count; i++) {
				tempKey.Clear ();
				// A match of n tiles gets n - 2 swaps, with a minimum of one: 3 tiles give 1, and
				// 5 give 3.
				int 	solutionCount = solList[i].Count - 2;
				if(solutionCount <= 0) {
					solutionCount = 1;
				}

				// Walks backwards so that RemoveAt does not shift entries still to be checked.
				for (int j = solList [i].Count - 1; j >=0; j--) {
					if (!solList [i] [j].IsSelfValidForReshuffle ()) {
						solList[i].RemoveAt (j);
					}
				}
				//Make length - 2 tiles into different type. hv to make sure no new solution is created

				for (int j = 0; j < solutionCount; j++) {
					tempKey.Clear ();
					if (solList [i].Count <= 0) {						
						break;
					}

					// Read again on each step because the previous step may have removed the
					// match's first tile.
					TileData firstSolData = solList [i] [0].tileData;
					// Keeps pool tiles whose TileData differs from the match's and for which
					// GetSameNeighbourForTileData(firstSolData) returns fewer than two tiles.
					// tempKey lists their keys in order so one key can be picked by index.
					Dictionary<TileData, List<Tile>> allPossibleNeighbourData = new Dictionary<TileData, List<Tile>> ();
					foreach (KeyValuePair<TileData, List<Tile>> tilePoolIt in tilePool) {
						if (firstSolData.Equals (tilePoolIt.Key)) { // same first data so ignore it
							continue;
						}
						if (tilePoolIt.Value.Count > 0) {							
							for(int k=0;k<tilePoolIt.Value.Count;k++) {
								if (tilePoolIt.Value [k].GetSameNeighbourForTileData (firstSolData).Count < 2) {
									if (!tempKey.Contains (tilePoolIt.Key)) {
										tempKey.Add (tilePoolIt.Key);
										allPossibleNeighbourData.Add (tilePoolIt.Key, new List<Tile> ());
									}
									allPossibleNeighbourData [tilePoolIt.Key].Add (tilePoolIt.Value [k]);
								}
							}
						}
					}

					// The chosen pool tile is paired with a random match tile, and both leave
					// their pools so no tile is used twice in a pass. A pool group left empty is
					// dropped.
					if (tempKey.Count > 0) {
						int randKeyIndex = Random.Range (0, tempKey.Count);
						TileData invalidatedKey = tempKey [randKeyIndex];
						Tile chosenInvalidatedKey = allPossibleNeighbourData [invalidatedKey] [Random.Range (0, allPossibleNeighbourData [invalidatedKey].Count)];
						if (solList [i].Count > 0) {
							Tile solutionTile = solList [i] [Random.Range (0, solList [i].Count)];
							swapPairs.AddPair (chosenInvalidatedKey, solutionTile);

							tilePool [invalidatedKey].Remove (chosenInvalidatedKey);
							if (tilePool [invalidatedKey].Count <= 0) {
								tilePool.Remove (invalidatedKey);
							}
							solList [i].Remove (solutionTile);
						}

					}
				}

			}
			// All pairs of a pass are swapped together, and matches are then recomputed from the
			// new board.
			swapPairs.ExecuteSwaps (true);
			boardPool.AddOnTiled (-swapPairs.TileCount ());
			solList = _solutionCheckerSystem.GetAllMatch ();
			trialCount++;
			if (trialCount > trialMax) {
				break;
			}
		}
		Debug.Log ("REVALIDATE TRIAL COUNT : " + trialCount);
	}
	/// <summary>
	/// Swap-mechanic reshuffle, in this order: begin signal and delay, shrink animation,
	/// whole-board random swap, planting of moves, revalidation, end signal, grow animation, then
	/// release of isShuffling.
	/// </summary>
	IEnumerator ReshufflingSwap() {
		isShuffling = true;
		_gameController.ChangeGameState (GameState.ON_RESHUFFLE);
		onReshuffleBegin.Fire ();
		yield return new WaitForSeconds (_matchThreeSetting.reshuffleInitialDelay);
		List<Tile> animatableTile = boardPool.GetAllAnimatableTile ();
		int animatableTileCount = animatableTile.Count;
		// The same animatableTile list drives both the opening and closing animations. The scale
		// routine works on a copy, so the list is still complete for the closing pass.
		yield return Reshuffle_OpeningAnimation (animatableTile);
		//Committed to do whole board shuffle
		ReshuffleSwapAllBoard ();

		int row = _newLevelData.Row;
		int column = _newLevelData.Column;
		List<Tile> reshuffleCandidate = new List<Tile> ();
		Dictionary<TileData, List<Tile>> reshuffleMoveCandidate = new Dictionary<TileData, List<Tile>> ();
		Dictionary<TileData, List<Tile>> chosenMoveCandidate = new Dictionary<TileData, List<Tile>> ();

		List<SwapTilePairList> pairCandidates = new List<SwapTilePairList> ();
		List<SwapTilePairList> chosenPairs = new List<SwapTilePairList> ();
		for (int i = 0; i < column; i++) {

			List<GridTile> colGrid = grids[i];
			for (int j = 0; j < row; j++) {

				if (colGrid[j].HasTile () ) {

					if (colGrid [j].tile.IsValidForReshuffle ()) {
						TileData cand = colGrid [j].tile.tileData;
						if (!reshuffleMoveCandidate.ContainsKey (cand)) {
							reshuffleMoveCandidate.Add (cand, new List<Tile> ());
						}
						reshuffleMoveCandidate [cand].Add (colGrid [j].tile);
					}
					// A non-null list from HasReshuffleSwap is stored at the same index as its
					// tile, keeping reshuffleCandidate and pairCandidates parallel.
					// ReshuffleMagicSwap relies on this by using one index for both.
					SwapTilePairList validPairList = (colGrid [j].tile.HasReshuffleSwap ());
					if (validPairList != null) {
						reshuffleCandidate.Add (colGrid [j].tile);
						pairCandidates.Add (validPairList);
					}

				}
			}
		}
		// Only TileData with at least three tiles can supply the three tiles placed into a pair
		// list.
		foreach (KeyValuePair<TileData, List<Tile>> cand in reshuffleMoveCandidate) {
			if (cand.Value.Count >= 3) {
				chosenMoveCandidate.Add (cand.Key, cand.Value);
			}
		}
		bool canAddOtherSolution = true;
		SwapTilePairList validPair = new SwapTilePairList ();
		int pairCount = pairCandidates.Count;
		if (pairCount > 0) {

			List<Tile> selectedFinalCandidates = new List<Tile> ();
			for (int i = 0; i < pairCount; i++) {
				int count = pairCandidates [i].Count;
				for (int j = 0; j < count; j++) {
					if (pairCandidates [i] [j].tile1 != null) {
						selectedFinalCandidates.Add (pairCandidates [i] [j].tile1);
					}
					if (pairCandidates [i] [j].tile2 != null) {
						selectedFinalCandidates.Add (pairCandidates [i] [j].tile2);
					}
				}
			}
			// Allows one move per three tiles named across all pair lists, clamped to 0–3: 8 tiles
			// give 2, and 24 give 3. With zero the loop is skipped, but swaps and revalidation
			// below still run.
			int desiredSolution = Mathf.Clamp (selectedFinalCandidates.Count / 3, 0, 3);

			if (chosenMoveCandidate.Count > 0) {
				for (int chosenCounter = 0; chosenCounter < desiredSolution; chosenCounter++) {
					if (pairCandidates.Count <= 0) {
						break;
					}
					SwapTilePairList randPair = pairCandidates [Random.Range (0, pairCandidates.Count)];
					TileData randSrcData = null;
					int randSrcCand = Random.Range (0, chosenMoveCandidate.Count);
					int candCounter = 0;
					foreach (KeyValuePair<TileData, List<Tile>> cand in chosenMoveCandidate) {
						if (candCounter == randSrcCand) {
							randSrcData = cand.Key;
							break;
						}
						candCounter++;
					}
					if (randSrcData != null) {
						// Draws three distinct tiles of the source data without replacement;
						// because the lists are shared, they leave reshuffleMoveCandidate too. The
						// end-of-round check keeps every chosen group at three or more, which
						// makes these draws possible.
						Tile randSrc = chosenMoveCandidate [randSrcData] [Random.Range (0, chosenMoveCandidate [randSrcData].Count)];
						chosenMoveCandidate [randSrcData].Remove (randSrc);
						Tile randSrc2 = chosenMoveCandidate [randSrcData] [Random.Range (0, chosenMoveCandidate [randSrcData].Count)];
						chosenMoveCandidate [randSrcData].Remove (randSrc2);
						Tile randSrc3 = chosenMoveCandidate [randSrcData] [Random.Range (0, chosenMoveCandidate [randSrcData].Count)];
						chosenMoveCandidate [randSrcData].Remove (randSrc3);

						// The three drawn tiles become tile2 of the list's first three pairs. Only
						// pairs whose WillBeSwapped is true are added to validPair, with no
						// duplicates.
						randPair [0].tile2 = randSrc;
						randPair [1].tile2 = randSrc2;
						randPair [2].tile2 = randSrc3;
						if (randPair [0].WillBeSwapped () && !validPair.Contains (randPair [0])) {
							validPair.Add (randPair [0]);
						}
						if (randPair [1].WillBeSwapped () && !validPair.Contains (randPair [1])) {
							validPair.Add (randPair [1]);
						}
						if (randPair [2].WillBeSwapped () && !validPair.Contains (randPair [2])) {
							validPair.Add (randPair [2]);
						}
						chosenPairs.Add (randPair);
						pairCandidates.Remove (randPair);
						//If any of this pairs intersect with another pair, it should also be invalidated
						int j = 0;
						// Later rounds must not reuse this list's tiles, so every remaining pair
						// list that intersects it is discarded.
						while (j < pairCandidates.Count) {
							if (pairCandidates [j].Intersect (randPair)) {
								pairCandidates.RemoveAt (j);
							} else {
								j++;
							}
						}

					}

					// Stops as soon as any chosen group holds fewer than three tiles.
					canAddOtherSolution = true;
					foreach (KeyValuePair<TileData, List<Tile>> cand in chosenMoveCandidate) {
						if (cand.Value.Count < 3) {
							canAddOtherSolution = false;
						}
					}

					if (!canAddOtherSolution) {
						Debug.Log ("No more swap solution bro. Only "+ (chosenCounter + 1) + " solution (s)");
						break;
					}

				}
				// Executes each chosen list's swaps, then breaks up existing matches while leaving
				// tiles in chosenPairs alone.
				boardPool.AddOnTiled (-validPair.TileCount ());
				int swapCount = chosenPairs.Count;
				for (int i = 0; i < swapCount; i++) {
					chosenPairs[i].ExecuteSwaps(true);
				}
				RevalidateBoardForNoMatch (chosenPairs);
			} else {
				// No TileData has three tiles, so a pair list's tiles get new data instead.
				ReshuffleMagicSwap (reshuffleCandidate, pairCandidates);	

			}
		} else {
			Debug.Log ("Cannot Reshuffle For Swap. No shufflable tile");
		}
		//Fire onreshuffleclosing signal for reshuffle animation & Overlay
		Audio.AudioControlManager.Instance.sfxManager.PlayReshuffleMoveSound();
		onReshuffleEnd.Fire ();
		yield return Reshuffle_ClosingAnimation (animatableTile);
		isShuffling = false;
		_matchThreeRunningSystem.AnimateTime ();
	}

	/// <summary>
	/// Picks one index into both parallel lists and chooses a level TileData other than the
	/// candidate's own. It sets that data on tile1 of every pair in the list. Returns the index, or
	/// -1 when either list is empty.
	/// </summary>
	public int ReshuffleMagicSwap(List<Tile> reshuffleCandidate, List<SwapTilePairList> pairCandidates) {
		Debug.Log ("Reshuffle Magic For Swap!!");
		if (reshuffleCandidate.Count > 0 && pairCandidates.Count > 0) {
			int randMagicCandIndex = Random.Range (0, reshuffleCandidate.Count);
			Tile reshuffleCandidateTile = reshuffleCandidate [randMagicCandIndex];
			SwapTilePairList validPair = pairCandidates [randMagicCandIndex];
			List<TileData> excludedList = new List<TileData> ();
			excludedList.Add (reshuffleCandidateTile.tileData);
			TileData newMatchTileData = _newLevelData.GetRandomTileData (true ,excludedList , false, false);
			//Selected pair guarantees a swap
			for (int i = 0; i < validPair.Count; i++) {
				validPair [i].tile1.SetTileData (newMatchTileData, false);
			}
			return randMagicCandIndex;
		} else {
			Debug.LogError ("Cannot reshuffle magic swap. Give Up!");
			return -1;
		}
	}

	private IEnumerator Reshuffle_OpeningAnimation (List<Tile> animatableTile) {
		yield return Reshuffle_ScaleAnimation (true, animatableTile);	
	}
	private IEnumerator Reshuffle_ClosingAnimation (List<Tile> animatableTile) {
		yield return Reshuffle_ScaleAnimation (false, animatableTile);
	}

	/// <summary>
	/// Sorts tiles into concentric rings counted from the board edge and scales them one ring at a
	/// time. It waits reshuffleShrinkDelay between rings and reshuffleAdditionDelay at the end.
	/// </summary>
	private IEnumerator Reshuffle_ScaleAnimation(bool shrink , List<Tile> paramAnimatableTile) {
		// Copied because tiles are removed as they are assigned to rings, and the caller's list
		// must stay intact for the later pass.
		List<Tile> animatableTile = new List<Tile> (paramAnimatableTile);
		List<List<Tile>> order = new List<List<Tile>>();

		bool taller = false;
		int animationMaxDimension = 0;
		int animationMaxVal  = 0;

		// Both axes are measured against the larger dimension, with Column on a tie. Ring indices
		// run from 0 to (dimension - 1) / 2.
		if (_newLevelData.Row > _newLevelData.Column) {
			taller = true;
			animationMaxDimension = _newLevelData.Row;
			animationMaxVal = (_newLevelData.Row - 1) / 2;
		} else {
			animationMaxDimension = _newLevelData.Column;
			animationMaxVal = (_newLevelData.Column - 1) / 2;
		}

		for (int currentOrder = 0; currentOrder <= animationMaxVal; currentOrder++) {
			int counter = 0;
			int i = 0;
			order.Add(new List<Tile>());
			while (i < animatableTile.Count) {
				// A tile joins the first ring it touches and leaves the pool, so it lands in its
				// outermost ring. On a 9×9 board, a tile at row 2, column 6 fails every test at
				// rings 0 and 1; at ring 2 its row matches, so it joins ring 2.
				bool condition = animatableTile[i].grid.row == currentOrder
					|| ((animationMaxDimension - 1) - animatableTile[i].grid.row) == currentOrder
					|| animatableTile[i].grid.column == currentOrder
					|| ((animationMaxDimension - 1) - animatableTile[i].grid.column) == currentOrder;
				if(condition) {
					order[currentOrder].Add(animatableTile[i]);
					animatableTile.RemoveAt(i);
					counter++;
				} else {
					i++;
				}
			}
		}


		int orderCount = order.Count;

		// Shrinking runs from the outer ring inward, and growing runs from the inner ring outward,
		// mirroring it.
		if (shrink) {
			for (int i = 0; i < orderCount; i++) {
				for (int j = 0; j < order [i].Count; j++) {
					order [i] [j].Reshuffle_GrowShrinkAnimation (shrink);
				}     
				yield return new WaitForSeconds (_matchThreeSetting.reshuffleShrinkDelay);
			}
		} else {
			for (int i = orderCount - 1; i >=0; i--) {
				for (int j = 0; j < order [i].Count; j++) {
					order [i] [j].Reshuffle_GrowShrinkAnimation (shrink);
				}                         
				yield return new WaitForSeconds (_matchThreeSetting.reshuffleShrinkDelay);
			}
		}


		yield return new WaitForSeconds (_matchThreeSetting.reshuffleAdditionDelay);
	}

}
