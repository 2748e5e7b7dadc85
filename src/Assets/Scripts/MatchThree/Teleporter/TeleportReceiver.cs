/*
 * The entry side of a teleporter. It locks pulling on its reserved cell. When asked, it shrinks
 * that cell's tile to zero over receiveDuration seconds, marks the tile pull-locked, and hands the
 * cell and the original scale to the parent Teleporter. isReceiving stops a second request from
 * starting while one runs.
 */
using UnityEngine;
using System.Collections;
using Fentaza.Dreamscapes;
using Zenject;

public class TeleportReceiver : EntityBehaviour {
	private bool isReceiving = false;
	protected Teleporter _teleporter;
	public GridTile reservedGrid;
	private float receiveDuration = 0.1f;
	public bool CanBePulled {
		get {
			return reservedGrid.CanBePulled;
		}
	}

	public bool ReadyToBePulled {
		get {
			return reservedGrid.HasTile();
		}
	}

	public bool IsNumb {
		get {
			return reservedGrid.isNumb;
		}
	}
	
	void Awake() {
		_teleporter = GetComponentInParent<Teleporter>();
	}
	
	public void RequestedForGridTile() {
		if (reservedGrid != null && CanBePulled && !isReceiving) {
			StartCoroutine(SendToSpawner());
		}
	}
	
	public void SetReservedGrid(GridTile gridTile) {
		reservedGrid = gridTile;
		// SetReservedGrid must run before the CanBePulled, ReadyToBePulled and IsNumb properties
		// are used, because they read reservedGrid without a null check.
		reservedGrid.lockPull = true;
		transform.position = reservedGrid.transform.position;
	}
	
	IEnumerator SendToSpawner () {
		if (!isReceiving) {
			isReceiving = true;
			Tile sendingTile = reservedGrid.tile;
			Vector3 originScale = sendingTile.transform.localScale;
			Vector3 targetScale = Vector3.zero;
			sendingTile.pullLocked = true;
			float timer = 0;
			while (timer < 1) {
				timer += Time.deltaTime / receiveDuration;
				sendingTile.transform.localScale = Vector3.Lerp(originScale, targetScale, timer);
				yield return null;
			}
			sendingTile.transform.localScale = targetScale;
			_teleporter.SendToSpawner(reservedGrid, originScale);
		}
		isReceiving = false;
	}
}
