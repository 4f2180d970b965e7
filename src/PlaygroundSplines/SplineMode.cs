/*
 * Lists the two spline modes, Vector3 and Transform, as values.
 */
namespace PlaygroundSplines
{
	#region PUBLIC ENUMERATORS

	// Spline mode
	public enum SplineMode
	{
		Vector3,
		Transform
	}

	#endregion
}
