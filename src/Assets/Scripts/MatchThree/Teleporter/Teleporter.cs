/*
 * Links an entry cell at the entity's position with an exit cell at spawnerColumn/spawnerRow. It
 * registers itself as the board's receiver on the entry cell and as the spawner on the exit cell.
 * Its two child components do the work: RequestForGrid starts the receiver, which calls
 * SendToSpawner, which hands the tile to the spawner.
 */
using UnityEngine;
using Fentaza.Dreamscapes;
using Zenject;

public class Teleporter : EntityBehaviour, ITileSpawner, ITileReceiver {
	[Inject] private MatchThreeBoard _board;
	[Inject] private BoardPool _boardPool;
	public TeleportReceiver teleportReceiver;
	public TeleportSpawner teleportSpawner;
	
	public TeleporterData TeleporterData {
		get {
			if (entityBehaviourData != null) {
				return (TeleporterData)entityBehaviourData;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Reset runs in the editor and fills the child references by their object names.
	/// </summary>
	void Reset() {
		teleportReceiver = transform.Find("Teleport Receiver").GetComponent<TeleportReceiver>();
		teleportSpawner = transform.Find("Teleport Spawner").GetComponent<TeleportSpawner>();
	}
	
	public override void SetEntityData(EntityBehaviourData en) {
		base.SetEntityData(en);
		teleportReceiver.SetEntityData(new GridEntityData());
		teleportReceiver.SetReservedGrid(_board[en.col][en.row]);
		teleportSpawner.SetEntityData(new GridEntityData());
		teleportSpawner.SetReservedGrid(_board[TeleporterData.spawnerColumn][TeleporterData.spawnerRow]);
		_boardPool.SetReceiverOnGrid(_board[TeleporterData.col][TeleporterData.row], this);
		_boardPool.SetSpawnerOnGrid(_board[TeleporterData.spawnerColumn][TeleporterData.spawnerRow], this);
	}
	
	public void RequestForGrid() {
		teleportReceiver.RequestedForGridTile();
	}
	
	public void SendToSpawner(GridTile sentGrid, Vector3 originScale) {
		teleportSpawner.ReceiveTile(sentGrid, originScale);
	}
	
	public GridTile TopGrid {
		get {
			if (TeleporterData != null) {
				return _board[TeleporterData.col][TeleporterData.row];
			}
			return null;
		}
	}

	/// <summary>
	/// If the entry cell holds a tile that can be pulled, this returns true, and it starts a
	/// teleport only when the asking cell is the exit. A tile that cannot be pulled gives false. An
	/// empty entry gives true unless the entry cell is numb.
	/// </summary>
	public bool RespawnTileForGrid(GridTile grid) {
		if (teleportReceiver.ReadyToBePulled) {
			if (teleportReceiver.CanBePulled) {
				if (grid.Equals(teleportSpawner.reservedGrid)) {
					RequestForGrid();
				}
				return true;
			}
			return false;
		}
		return !teleportReceiver.IsNumb;
	}

	public GridTile BottomGrid {
		get {
			if (TeleporterData != null) {
				return _board[TeleporterData.spawnerColumn][TeleporterData.spawnerRow];
			}
			return null;
		}
	}

	public bool ValidPullDiaognal {
		get {
			return false;
		}
	}
}
