/*
 * Tests the fixed-point 2D collision rules by building a PhysicsManager, registering circles,
 * boxes or a segment polygon, stepping it a set number of times and checking the Collision event
 * count, velocities and positions. Each test gets its own manager from NewManager. NewManager
 * hands back a one-element counter that the manager's Collision handler increments. The sweep test
 * calls the FuzzyPhysics sweep functions directly, with no manager. The last test reads the
 * shipped pitch data and position stats singletons and validates them.
 */
using BriviRix;
using BriviRix.FixedMath;
using BriviRix.Physics2D;
using BriviRix.Physics2D.GameLogic;
using Xunit;

/// <summary>
/// The collision rules a match rests on, through the game's Physics2D classes, and the match data
/// it loads.
/// </summary>
public class MatchPhysicsTests
{
	public MatchPhysicsTests()
	{
		// xUnit builds a new instance for each test, so this reset runs before every test.
		UnityEngine.Engine.Reset();
	}

	static FpValue F(double d) { return (FpValue)d; }
	static FpVector2 V(double x, double y) { return new FpVector2(F(x), F(y)); }

	static PhysicsManager NewManager(out int[] lHits)
	{
		Intersection.PreparePool(50);
		// The step is 1/120 s, so Run(lManager, 120) simulates one second. The broad phase filters
		// pairs by the layer collision matrix, which the ignored-layers test changes.
		PhysicsManager lManager = new PhysicsManager(FpValue.one / 120, new ImprovedSimpleBroadPhase(PhysicsCollisionUtils.UnityPhysicsLayersFilter()));
		// An out parameter cannot be used inside a lambda, so the count lives in an array that
		// both the handler and the caller hold.
		int[] lCount = new int[1];
		lManager.Collision += i => lCount[0]++;
		lHits = lCount;
		return lManager;
	}

	static PhysicsCircle Circle(PhysicsManager lManager, double x, double y, double vx, double vy, int lLayer = 0)
	{
		// Every circle has radius 0.5 and mass 1, so two circles touch when their centres are 1.0
		// apart.
		PhysicsCircle lCircle = new PhysicsCircle { Radius = F(0.5), Mass = 1, Position = V(x, y), Layer = lLayer };
		lCircle.RegisterPhysicsBody(lManager);
		lCircle.Velocity = V(vx, vy);
		return lCircle;
	}

	static void Run(PhysicsManager lManager, int lSteps)
	{
		for (int i = 0; i < lSteps; i++)
			lManager.StepSingle();
	}

	[Fact]
	public void TwoCirclesMeetAndBounceApart()
	{
		PhysicsManager lManager = NewManager(out int[] lHits);
		PhysicsCircle a = Circle(lManager, -2, 0, 5, 0);
		PhysicsCircle b = Circle(lManager, 2, 0, -5, 0);
		// The centres start 4 apart and close at 10 per second, so the surfaces meet after (4 - 1)
		// / 10 = 0.3 s, leaving 0.7 s to separate.
		Run(lManager, 120);
		Assert.True(lHits[0] >= 1);
		Assert.True(a.Velocity.x < FpValue.zero && b.Velocity.x > FpValue.zero);
		Assert.True((b.Position - a.Position).magnitude > F(1.0));
	}

	[Fact]
	public void CircleBouncesOffAStaticBoxThatStaysPut()
	{
		PhysicsManager lManager = NewManager(out int[] lHits);
		// The 0.3 offset puts the contact off the circle's centre line.
		PhysicsCircle c = Circle(lManager, -3, 0.3, 10, 0);
		PhysicsBox lBox = PhysicsBox.Create(lManager, V(0, 0), V(1, 4), 1, true);
		Run(lManager, 120);
		Assert.True(lHits[0] >= 1);
		Assert.True(c.Velocity.x < FpValue.zero && c.Position.x < F(-1.0));
		Assert.Equal(V(0, 0), lBox.Position);
	}

	[Fact]
	public void CircleBouncesOffAPolygonEdge()
	{
		PhysicsManager lManager = NewManager(out int[] lHits);
		PhysicsCircle c = Circle(lManager, 0, 0, 0, 6);
		// Two points give a single segment at y = 2, straight across the upward path of the
		// circle.
		PhysicsPolygon lWall = new PhysicsPolygon(new[] { V(3, 2), V(-3, 2) }, false) { IsStatic = true };
		lWall.RegisterPhysicsBody(lManager);
		Run(lManager, 120);
		Assert.True(lHits[0] >= 1);
		// At contact the centre sits at 2 - 0.5 = 1.5, so a centre below 1.6 means the circle did
		// not pass the segment.
		Assert.True(c.Velocity.y < FpValue.zero && c.Position.y < F(1.6));
	}

	[Fact]
	public void FastCircleDoesNotTunnelThroughAThinWall()
	{
		PhysicsManager lManager = NewManager(out int[] lHits);
		// 60 m/s moves half a metre per step: more than the wall's 0.1 m and the circle's radius.
		PhysicsCircle c = Circle(lManager, -3, 0, 60, 0);
		PhysicsBox.Create(lManager, V(0, 0), V(0.1, 4), 1, true);
		Run(lManager, 30);
		Assert.True(lHits[0] >= 1);
		// The wall's left face is at -0.05, so a touching centre is at -0.55; staying below -0.5
		// shows the circle never crossed.
		Assert.True(c.Position.x < F(-0.5));
	}

	[Fact]
	public void FrictionAtAContactBrakesTheSpinOfTheCircleHit()
	{
		// A circle spinning at 20 rad/s is hit head-on; friction works against the slip at the contact, so it spins slower.
		PhysicsManager lManager = NewManager(out int[] lHits);
		PhysicsCircle a = Circle(lManager, -2, 0, 5, 0);
		PhysicsCircle b = Circle(lManager, 0, 0, 0, 0);
		a.PhysicsMaterial = b.PhysicsMaterial = new FuzzyPhysicsMaterial();
		b.AngularVelocity = F(20);
		Run(lManager, 60);
		Assert.True(lHits[0] >= 1);
		Assert.True(b.AngularVelocity < F(20));
	}

	[Fact]
	public void TorqueStartsAStillCircleSpinning()
	{
		PhysicsManager lManager = NewManager(out int[] lHits);
		PhysicsCircle c = Circle(lManager, 0, 0, 0, 0);
		// One step is enough for the torque to raise the angular velocity and then the rotation.
		c.ApplyTorque(F(100));
		Run(lManager, 1);
		Assert.True(c.AngularVelocity > FpValue.zero && c.Rotation > FpValue.zero);
	}

	[Fact]
	public void IgnoredLayersPassThroughEachOther()
	{
		// The finally block restores the matrix so that later tests see layers 8 and 9 colliding.
		UnityEngine.Physics.IgnoreLayerCollision(8, 9, true);
		try
		{
			PhysicsManager lManager = NewManager(out int[] lHits);
			PhysicsCircle a = Circle(lManager, -2, 0, 5, 0, 8);
			PhysicsCircle b = Circle(lManager, 2, 0, -5, 0, 9);
			Run(lManager, 120);
			Assert.Equal(0, lHits[0]);
			// Unhindered, each circle travels 5 in one second, ending at +3 and -3.
			Assert.True(a.Position.x > F(2) && b.Position.x < F(-2));
		}
		finally
		{
			UnityEngine.Physics.IgnoreLayerCollision(8, 9, false);
		}
	}

	[Fact]
	public void SweepsFindTheFirstContactAndMissWhatIsNotInThePath()
	{
		Circle lMoving = new Circle(V(-3, 0), F(0.5));
		// The time is a fraction of the displacement: the circle's edge reaches x = -0.1 when its
		// centre is at -0.6, which is 2.4 of 6, so 0.4.
		FuzzyPhysics.SweepResult lBox = FuzzyPhysics.CircleBoxSweepTest(lMoving, V(6, 0), new AABB(V(-0.1, -2), V(0.1, 2)));
		Assert.True(lBox.collision && lBox.time > F(0.38) && lBox.time < F(0.42));

		FuzzyPhysics.SweepResult lAway = FuzzyPhysics.CircleBoxSweepTest(lMoving, V(-6, 0), new AABB(V(-0.1, -2), V(0.1, 2)));
		Assert.False(lAway.collision);

		FuzzyPhysics.SweepResult lCircles = FuzzyPhysics.CircleCircleSweepTest(new Circle(V(0, 0), F(0.5)), FpVector2.zero, lMoving, V(6, 0));
		// The centres touch 1.0 apart, at x = -1, after 2 of 6, so about 0.333.
		Assert.True(lCircles.collision && lCircles.time > F(0.31) && lCircles.time < F(0.35));

		// The path runs 3 from this circle's centre, more than the 1.0 sum of the radii.
		FuzzyPhysics.SweepResult lPast = FuzzyPhysics.CircleCircleSweepTest(new Circle(V(0, 3), F(0.5)), FpVector2.zero, lMoving, V(6, 0));
		Assert.False(lPast.collision);
	}

	[Fact]
	public void ShippedMatchDataLoadsAndValidates()
	{
		PhysicsData lPitch = PhysicsData.Instance;
		Assert.NotEmpty(lPitch.PitchBounds);
		Assert.NotEmpty(lPitch.TeamBGoal.ScoreTrigger);

		PositionStatCollection lStats = ZenveVio.Singleton<PositionStatCollection>.Instance;
		Assert.True(ZenveVio.Validation.Validator.Validate(lStats).Valid);
		Assert.True(lStats["ST"][4][5].PuckStats.ShotPower > lStats["ST"][0][1].PuckStats.ShotPower);
		// A full shot of the weakest puck at full stamina (the highest drag) glides more than half a pitch's length
		// (shot speed over drag), so a match can see goals.
		BriviRix.PuckStats lWeakest = lStats["ST"][0][1].PuckStats;
		// With drag proportional to speed, a puck launched at speed v glides v / k, so this ratio
		// is the distance.
		Assert.True((float)(lWeakest.ShotPower / lWeakest.LinearDrag(lWeakest.MaxStamina)) > 6f);
	}
}
