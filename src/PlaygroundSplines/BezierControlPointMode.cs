namespace PlaygroundSplines
{
	#region PUBLIC ENUMERATORS

	// Bezier control point mode
	public enum BezierControlPointMode {
		/// <summary>
		/// Aligned is 0, so an unset mode field reads as Aligned.
		/// </summary>
		Aligned,			// Aligns the control points smoothly
		Mirrored,			// Mirrors the control point in both directions
		Free				// Leaves the control point independent
	}

	#endregion
}
