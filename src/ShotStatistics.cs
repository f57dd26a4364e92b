using BrivaRo.Masters;
using BrivaRo.Physics2D;

public class ShotStatistics {

	public FpValue totalDistance;
	public FpValue lastDistance;
	public FpValue goalSpeed;
	public FpValue topSpeed;

	public int bounces;
	public Puck lastPlayerHit;
	public Puck lastPlayerHitBy;
	public FpVector2 goalPosition;

	/// <summary>
	/// Constructor which calls the Reset function.
	/// </summary>
	public ShotStatistics() {
		Reset();
	}

	/// <summary>
	/// Reset the distances, goal speed and bounce count to defaults.
	/// </summary>
	public void Reset() {
		// topSpeed, lastPlayerHit and goalPosition keep their values through a reset.
		totalDistance = FpValue.zero;
		lastDistance = FpValue.zero;
		goalSpeed = FpValue.zero;
		bounces = 0;
	}

	/// <summary>
	/// Adds the distance to existing last distance and total distance.
	/// </summary>
	/// <param name="lDistance">L distance.</param>
	public void AddDistance(FpValue lDistance) {
		lastDistance += lDistance;
		totalDistance += lDistance;
	}

	/// <summary>
	/// Adds a bounce and reset the lastDistance to zero. If the object bounced on is player puck, it assingns it as last player that was hit by this puck.
	/// </summary>
	/// <param name="lBouncedOn">L bounced on.</param>
	public void AddBounce(PhysicsBody lBouncedOn) {
		// Distance since the last bounce restarts on every bounce, whatever was hit.
		lastDistance = FpValue.zero;
		bounces++;
		// A bounce on a non-Puck body or on null still counts, but lastPlayerHit keeps the
		// previous Puck.
		if (lBouncedOn is Puck) {
			lastPlayerHit = lBouncedOn as Puck;
		}
	}

	/// <summary>
	/// Sets the top speed if the passed speed is higher than set speed already.
	/// </summary>
	/// <param name="lSpeed">L speed.</param>
	public void SetSpeed(FpValue lSpeed) {
		// topSpeed only ever rises, and Reset leaves it alone, so it keeps the highest speed
		// across resets.
		topSpeed = FpMath.Max(topSpeed, lSpeed);
	}

	/// <summary>
	/// Sets the goal data.
	/// </summary>
	/// <param name="lSpeed">L speed.</param>
	/// <param name="lPosition">L position.</param>
	public void SetGoalData(FpValue lSpeed, FpVector2 lPosition) {
		goalSpeed = lSpeed;
		goalPosition = lPosition;
	}
}
