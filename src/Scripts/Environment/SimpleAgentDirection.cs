/*
 * Turns the heading from one point to another into a four-way or eight-way Direction, with
 * hysteresis: a new angle within 30 degrees of the last accepted one returns the previous
 * Direction unchanged. Both methods share the stored angle and direction, so mixing them on one
 * instance lets one method's angle hold back the other's update.
 */
using UnityEngine;
using Vellaro.Utilities;

namespace Fentaza.Dreamscapes.Environment {
	public class SimpleAgentDirection {
		/// <summary>
		/// Last angle, in [0,360), that was allowed to change the direction. It starts at 0, so a
		/// first call within 30 degrees of 0 keeps the initial East.
		/// </summary>
		private float currentRotation;
		private Direction direction = Direction.East;

		public Direction Direction {
			get {
				return direction;
			}
			set {
				this.direction = value;
			}
		}

		/// <summary>
		/// Gets the direction (4-way) based on the direction between 2 points.
		/// </summary>
		/// <returns>The direction.</returns>
		/// <param name="from">From.</param>
		/// <param name="target">Target.</param>
		public Direction GetFourWayDirection (Vector2 from, Vector2 target) {
			float rotation = MathUtils.AngleBetweenVector2 (from, target);

			// C# % keeps the sign, so -90 stays -90 here and becomes 270 after the add.
			rotation %= 360;
			if (rotation < 0)
				rotation += 360;

			// The difference is not wrapped around 360, so 350 after 5 counts as 345 apart and
			// updates, while 40 after 20 keeps the old direction.
			if (Mathf.Abs (currentRotation - rotation) < 30) {
				return this.Direction;
			}

			currentRotation = rotation;

			// Quadrants of 90 degrees centred on the axes; for example, 100 gives North and 300
			// gives South. && binds tighter than ||, so this reads as below 45, or within
			// [315,360).
			if (currentRotation < 45 || currentRotation >= 315 && currentRotation < 360) {
				direction = Direction.East;
			}

			if (currentRotation >= 45 && currentRotation < 135) {
				direction = Direction.North;
			}

			if (currentRotation >= 135 && currentRotation < 225) {
				direction = Direction.West;
			}

			if (currentRotation >= 225 && currentRotation < 315) {
				direction = Direction.South;
			}

			return direction;
		}

		/// <summary>
		/// Gets the direction (8-way) based on the direction between 2 points.
		/// </summary>
		/// <returns>The direction.</returns>
		/// <param name="from">From.</param>
		/// <param name="target">Target.</param>
		public Direction GetEightWayDirection (Vector2 from, Vector2 target) {
			float rotation = MathUtils.AngleBetweenVector2 (from, target);

			rotation %= 360;
			if (rotation < 0)
				rotation += 360;

			if (Mathf.Abs (currentRotation - rotation) < 30) {
				return this.Direction;
			}

			currentRotation = rotation;

			// Sectors of 45 degrees centred on each of the eight directions; for example, 30 falls
			// in [22.5,67.5) and gives NorthEast, and 350 gives East.
			if (currentRotation >= 337.5f || currentRotation < 22.5f) {
				direction = Direction.East;
			}

			if (currentRotation >= 22.5f && currentRotation < 67.5f) {
				direction = Direction.NorthEast;
			}

			if (currentRotation >= 67.5f && currentRotation < 112.5f) {
				direction = Direction.North;
			}

			if (currentRotation >= 112.5f && currentRotation < 157.5f) {
				direction = Direction.NorthWest;
			}

			if (currentRotation >= 157.5f && currentRotation < 202.5f) {
				direction = Direction.West;
			}

			if (currentRotation >= 202.5f && currentRotation < 247.5f) {
				direction = Direction.SouthWest;
			}

			if (currentRotation >= 247.5f && currentRotation < 292.5f) {
				direction = Direction.South;
			}

			if (currentRotation >= 292.5f && currentRotation < 337.5f) {
				direction = Direction.SouthEast;
			}

			return direction;
		}
	}
}
