namespace ParticlePlayground
{
	#region PUBLIC ENUMERATORS

	// Color method
	public enum COLORMETHOD
	{
		Lifetime,
		ParticleArray
	}

	// Color sources
	public enum COLORSOURCEC
	{	
		Source,
		LifetimeColor,
		LifetimeColors
	}

	// Pixel mode
	public enum PIXELMODEC
	{
		Bilinear,
		Pixel32
	}

	// Event types
	public enum EVENTTYPEC
	{	
		Birth,
		Death,
		Collision,
		Time
	}

	// Event broadcast groups
	public enum EVENTBROADCASTC
	{
		Target,
		EventListeners,
		Both
	}

	// Event subscription inheritance
	public enum EVENTINHERITANCEC
	{
		User,
		Particle,
		Source
	}

	// Manipulator behaviours
	public enum MANIPULATORTYPEC
	{
		/// <summary>
		/// None is 0, so a zeroed or unset field means no manipulator behaviour.
		/// </summary>
		None,
		Attractor,
		AttractorGravitational,
		Repellent,
		Property,
		Combined,
		Vortex
	}

	// Collision types
	public enum COLLISIONTYPEC
	{
		Physics3D,
		Physics2D
	}

	// Transition types
	public enum TRANSITIONTYPEC
	{
		Linear,
		EaseIn,
		EaseOut
	}

	// Individual transition types
	public enum INDIVIDUALTRANSITIONTYPEC
	{	
		/// <summary>
		/// Inherit takes 0, so Linear is 1 here but 0 in TRANSITIONTYPEC, and casting between them
		/// shifts by one.
		/// </summary>
		Inherit,
		Linear,
		EaseIn,
		EaseOut
	}

	// Sources
	public enum SOURCEC
	{
		State,
		Transform,
		WorldObject,
		SkinnedWorldObject,
		Script,
		Paint,
		Projection,
		Spline
	}

	// Manipulator properties
	public enum MANIPULATORPROPERTYTYPEC
	{	
		None,
		Color,
		Velocity,
		AdditiveVelocity,
		Size,
		Target,
		Death,
		Attractor,
		Gravitational,
		Repellent,
		LifetimeColor,
		Vortex,
		MeshTarget,
		SkinnedMeshTarget,
		Turbulence,
		StateTarget,
		SplineTarget,
		/// <summary>
		/// Unity saves enum fields by number, so append new properties here to keep existing
		/// settings valid.
		/// </summary>
		Math
	}

	// Manipulator shapes
	public enum MANIPULATORSHAPEC
	{	
		Sphere,
		Box
	}

	// Manipulator property transitions
	public enum MANIPULATORPROPERTYTRANSITIONC
	{	
		None,
		Lerp,
		Linear
	}

	// Manipulator lerp properties
	public enum LERPTYPEC
	{	
		PositionColor,
		Position,
		Color
	}

	// Mask sorting
	public enum MASKSORTINGC
	{
		Linear,
		Reversed,
		Scrambled
	}

	// Target sorting
	public enum TARGETSORTINGC
	{
		/// <summary>
		/// Scrambled is first here but last in MASKSORTINGC, so the zero default differs between
		/// the two.
		/// </summary>
		Scrambled,
		Linear,
		Reversed
	}

	// Triggering
	public delegate void OnPlaygroundParticle (PlaygroundEventParticle particle);

	// Velocity behavior types
	public enum VELOCITYBENDINGTYPEC
	{
		SourcePosition,
		ParticleDeltaPosition
	}

	// Brush details
	public enum BRUSHDETAILC
	{
		Perfect,
		High,
		Medium,
		Low
	}

	// Burst sorting
	public enum SORTINGC
	{
		Scrambled,
		ScrambledLinear,
		Burst,
		Linear,
		Reversed,
		NearestNeighbor,
		NearestNeighborReversed,
		Custom
	}

	// Nearest neighbour origin methods
	public enum NEARESTNEIGHBORORIGINMETHOD
	{
		SourcePoint,
		Vector3,
		Transform
	}

	// Particle stream overflow modes
	public enum OVERFLOWMODEC
	{
		SourceTransform,
		World,
		SourcePoint
	}

	// Vector3 min-max methods
	public enum MINMAXVECTOR3METHOD
	{
		Rectangular,
		RectangularLinear,
		Spherical,
		SphericalLinear
	}

	// Threading methods
	public enum ThreadMethod
	{
		NoThreads,
		OnePerSystem,
		OneForAll,
		Automatic
	}
	public enum ThreadMethodComponent
	{
		/// <summary>
		/// Values 1 and 2 match ThreadMethod's OnePerSystem and OneForAll, but 0 has a different
		/// meaning.
		/// </summary>
		InsideParticleCalculation,
		OnePerSystem,
		OneForAll
	}
	public enum ThreadMethodLocal
	{
		/// <summary>
		/// Inherit takes 0, which puts the rest one above their ThreadMethod counterparts, so map
		/// by name, not by cast.
		/// </summary>
		Inherit,
		NoThreads,
		OnePerSystem,
		OneForAll
	}

	// Tracking methods
	public enum TrackingMethod
	{
		ManipulatorId,
		ParticleId
	}

	// Turbulence types
	public enum TURBULENCETYPE
	{
		None,
		Simplex,
		Perlin
	}

	// Value methods
	public enum VALUEMETHOD
	{
		Constant,
		RandomBetweenTwoValues,
	}

	// Math manipulator properties
	public enum MATHMANIPULATORPROPERTY
	{
		Size,
		Rotation,
		Velocity,
		Position
	}

	// Math manipulator types
	public enum MATHMANIPULATORTYPE
	{
		Sin,
		Cos,
		Lerp,
		Add,
		Subtract
	}

	// Math manipulator clamping
	public enum MATHMANIPULATORCLAMP
	{
		None,
		ClampInValue,
		ClampOutValue
	}

	// Behaviour when done
	public enum ONDONE
	{
		Inactivate,
		Destroy
	}

	// Particle Playground's spline target methods
	public enum SPLINETARGETMETHOD
	{
		SplineTime,
		ParticleTime
	}

	#endregion
}
