namespace Spine {
	/// <summary>The interface for all timelines.</summary>
	public interface Timeline {
		/// <param name="lastTime">The last time in seconds this timeline was applied. Some timelines trigger only at specific
		/// times rather than every frame. Eg, an event timeline triggers at specific times and a draw order timeline triggers
		/// when the draw order changes.</param>
		/// <param name="time">The time in seconds the skeleton is being posed for. Most timelines find the frame before and the frame
		/// after this time and interpolate between the frame values. If beyond the
		/// timeline's duration, the last frame will be used.</param>
		/// <param name="events">If any events fire, they are added to this list. Can be null to ignore firing events or if the
		/// timelines has no events.</param>
		/// <param name="alpha">1 applies the full timeline value, &lt; 1 mixes the pose value with the timeline value.</param>
		/// <param name="pose">Controls how <c>setup</c>, <c>current</c>, and <c>mix</c> values are computed. See <see cref="Spine.MixPose"/></param>
		/// <param name="direction">Indicates whether the timeline is mixing in or out.</param>
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha, MixPose pose, MixDirection direction);
		/// <summary>
		/// Only a getter is declared, so callers can read this id but never assign it through the
		/// interface.
		/// </summary>
		int PropertyId { get; }
	}
	/// <summary>
	/// Every member has an explicit, distinct value; reusing a number would make two timeline types
	/// compare equal, and changing one alters every stored integer for it.
	/// </summary>
	internal enum TimelineType { Rotate = 0, Translate = 1, Scale = 2, Shear = 3, Attachment = 4, Color = 5, Deform = 6,
		Event = 7, DrawOrder = 8, IkConstraint = 9, TransformConstraint = 10, PathConstraintPosition = 11,
		PathConstraintSpacing = 12, PathConstraintMix = 13, TwoColor = 14 }
}
