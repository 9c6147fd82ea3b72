/*
 * Each test gets a new scene from the field initializers and drives it through Program.Frame with
 * input lines in the example's format. It then checks either each Tongue's steering values or the
 * positions and scales of the segments laid out under it. The helpers reduce a Kisser to its
 * segments, their y positions or its (vertical, horizontal) pair. Distance sums the absolute
 * differences between two y arrays to measure how far a chain moved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs, run on the example's scene. The stand-in's scene is shared state, so the tests
/// stand in one class, which xunit runs one test at a time.
/// </summary>
public class GameTests {

	/// <summary>
	/// Initializers run in text order, so Start rebuilds the scene before left is read from the new
	/// kissers array.
	/// </summary>
	Kisser right = Start(), left = Program.kissers[1];

	static Kisser Start () {
		Program.Build();
		return Program.kissers[0];
	}

	static void Run (params string[] lines) {
		foreach (var line in lines)
			Program.Frame(line);
	}

	static void Idle (int frames) {
		Run(Enumerable.Repeat("", frames).ToArray());
	}

	static GameObject[] Segments (Kisser kisser) => kisser.GetTongue().GetSegments();

	static float[] Ys (Kisser kisser) => Segments(kisser).Select(s => s.transform.position.y).ToArray();

	static (float, float) Values (Kisser kisser) => (kisser.GetTongue().vertical, kisser.GetTongue().horizontal);

	/// <summary>
	/// Zip stops at the shorter array, so only paired segments count.
	/// </summary>
	static float Distance (float[] a, float[] b) => a.Zip(b, (p, q) => Math.Abs(p - q)).Sum();

	[Fact]
	public void StartRunsFramesFromTypedLinesAndPrintsTheTongues () {
		var output = new StringWriter();
		Console.SetOut(output);
		Console.SetIn(new StringReader("touch 1 began 100 300 0 0\ntouch 1 moved 140 330 40 30\nspace\n"));
		Program.Main();
		var lines = output.ToString().Split('\n');
		// The touch at x 100 lies in the left half of the 800-wide screen, where the Right-facing
		// Kisser stands, so only that Kisser's values change.
		Assert.Equal("fight False; Right vertical 0.05 horizontal 0.1; Left vertical 0 horizontal 0", lines[1]);
		Assert.StartsWith("fight True", lines[2]);
		// The first segment sits at the Right Kisser's base, x -3.
		Assert.Equal("-3 0.078 0.95", lines[4]);
	}

	[Fact]
	public void ChainIsLaidFromBaseTowardTip () {
		Run("");
		foreach (var kisser in Program.kissers) {
			var renderer = kisser.GetComponentInChildren<TongueRendererSimple>();
			var segments = Segments(kisser);
			Assert.Equal(renderer.numSegments, segments.Length);
			Assert.All(segments.Select(s => s.GetComponentInChildren<TongueCollider>()), c => {
				Assert.Same(kisser, c.kisser);
				Assert.Same(kisser.GetTongue(), c.tongue);
			});
			float from = renderer.tongueBase.position.x, to = renderer.tongueTip.position.x;
			Assert.Equal(from, segments[0].transform.position.x);
			// The last segment lies 0.95 of the way from base to tip, compared to 4 decimal
			// places.
			Assert.Equal(from + (to - from) * 0.95f, segments.Last().transform.position.x, 4);
		}
	}

	[Fact]
	public void VerticalBendsAndHorizontalThinsTheChain () {
		Run("");
		var straight = Ys(right);
		right.GetTongue().vertical = 0.5f;
		right.GetTongue().horizontal = 0.4f;
		Run("");
		Assert.NotEqual(straight, Ys(right));
		Assert.All(Segments(right), s => Assert.Equal(0.8f, s.transform.localScale.x, 4));
	}

	[Fact]
	public void MovingTheTongueInsideItsKisserWigglesAndFades () {
		float Step () {
			var before = Ys(right);
			Run("");
			return Distance(Ys(right), before);
		}
		Run("");
		// Moving the Tongue off its Kisser's origin should set the chain moving.
		right.GetTongue().transform.localPosition = new Vector3(-0.5f, 0.3f, 0);
		Run("");
		var wiggle = Step();
		Idle(300);
		// The wiggle must be positive, and after 300 idle frames (5 seconds at 1/60) one frame's
		// movement must fall below a twentieth of it.
		Assert.True(Step() < wiggle / 20 && wiggle > 0);
	}

	[Fact]
	public void ChainKeepsItsShapeAtRestAndWhenItsKisserMoves () {
		Run("");
		var first = Ys(right);
		// Both Kissers start with their tips 1 unit up, so their heights match.
		Assert.Equal(first, Ys(left));
		Idle(60);
		// The Kisser moves from x -3 to -1, and the heights must not change.
		right.transform.position = new Vector3(-1, 0, 0);
		Idle(60);
		Assert.Equal(first, Ys(right));
	}

	/// <summary>
	/// Start builds a new scene on each call, so every brace begins from rest.
	/// </summary>
	static float[] Braced (float amount, int frames) {
		var kisser = Start();
		Run("");
		kisser.GetComponentInChildren<TongueRendererSimple>().SetBlock(amount);
		Idle(frames);
		return Ys(kisser);
	}

	[Fact]
	public void BracingIsKeptWithinOneAndEasedTowards () {
		var rest = Braced(0, 2);
		var soon = Distance(Braced(1, 2), rest);
		var later = Braced(1, 30);
		// An amount of 5 must give the same shape as 1.
		Assert.Equal(later, Braced(5, 30));
		Assert.True(Distance(later, rest) > soon && soon > 0);
	}

	[Fact]
	public void TouchesSteerTheKisserOfTheirHalf () {
		Run("touch 1 began 100 300 0 0; touch 2 began 600 300 0 0", "touch 1 moved 140 330 40 30; touch 2 moved 560 240 -40 -60");
		Assert.Equal((0.05f, 0.1f), Values(right));
		Assert.Equal((0f, 0.1f), Values(left));
		// Touch 3 never began, so its move must be ignored.
		Run("touch 3 moved 100 300 400 300");
		Assert.Equal((0.05f, 0.1f), Values(right));
		// Clamping to 0..1 turns the large negative dx into horizontal 0 and the large dy into
		// vertical 1.
		Run("touch 1 moved 100 300 -8000 6000");
		Assert.Equal((1f, 0f), Values(right));
	}

	[Fact]
	public void MouseActsAsOneFinger () {
		// The move before the press and the hold after the release must not steer, so only the 40,
		// 30 drag between down and hold counts, as in the touch test.
		Run("mouse move 100 300", "mouse down 100 300", "mouse hold 140 330", "mouse up 140 330", "mouse hold 180 360");
		Assert.Equal((0.05f, 0.1f), Values(right));
	}

	[Fact]
	public void BothHalvesOrSpaceStartTheFight () {
		// Both touches fall in the left half, so one side alone must not start the fight.
		Run("touch 1 began 100 300 0 0; touch 2 began 200 300 0 0");
		Assert.False(Program.gameManager.fightStarted);
		Run("touch 3 began 600 300 0 0", "touch 3 moved 600 300 0 0");
		Assert.True(Program.gameManager.fightStarted);
		// Rebuilding resets fightStarted, so the space frames are tested on their own.
		Start();
		Run("space", "space");
		Assert.True(Program.gameManager.fightStarted);
	}
}
