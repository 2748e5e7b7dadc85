/*
 * The exit side of a teleporter. Given the entry cell, it moves that cell's content onto the
 * reserved exit cell and grows the tile from zero to full scale over receiveDuration seconds.
 * isReceiving blocks overlapping receptions.
 */
using UnityEngine;
using System.Collections;
using Zenject;

public class TeleportSpawner : EntityBehaviour {
	private bool isReceiving = false;
	protected Teleporter _teleporter;
	public GridTile reservedGrid;
	private float receiveDuration = 0.1f;
	
	void Awake() {
		_teleporter = GetComponentInParent<Teleporter>();
	}
	
	public void ReceiveTile(GridTile sender, Vector3 originScale) {
		if (!isReceiving) {
			StartCoroutine(ReceivingTile(sender, originScale));
		}
	}
	
	public void SetReservedGrid(GridTile gridTile) {
		reservedGrid = gridTile;
		transform.position = reservedGrid.transform.position;
	}
	
	IEnumerator ReceivingTile(GridTile sender, Vector3 originScale) {
		if (!isReceiving) {
			isReceiving = true;
			Tile tile = sender.tile;
			if (tile != null) {
				// The passed originScale is overwritten with one, so a teleported tile always ends
				// at unit scale.
				originScale = Vector3.one;
				Vector3 targetScale = Vector3.zero;
				sender.TeleportContentTo(reservedGrid);
				tile.transform.position += Vector3.up;
				float timer = 0;
				while (timer < 1) {
					timer += Time.deltaTime / receiveDuration;
					// The tile is checked again each frame, because with Unity's null check a
					// destroyed tile compares equal to null.
					if (tile != null) {
						tile.transform.localScale = Vector3.Lerp(targetScale, originScale, timer);
					}
					yield return null;
				}
				if (tile != null) {
					tile.transform.localScale = originScale;
				}
			}
		}
		isReceiving = false;
	}
}
