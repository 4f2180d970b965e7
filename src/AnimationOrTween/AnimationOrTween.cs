namespace AnimationOrTween
{
	// Play direction
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	// Disable condition after playing
	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so -1 pairs with Reverse and 1 with Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	// Enable condition before playing
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}
