using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scripts through the host's levels and the engine stand-in's frames.
public class GameTests {
	const float Frame = Scenes.Frame;

	/// <summary>
	/// xUnit builds a new instance for each test, so this resets shared static state every time.
	/// The timeScale reset matters because a paused test leaves it at 0, which would freeze the
	/// next test's clock.
	/// </summary>
	public GameTests() {
		Scenes.Register();
		Time.timeScale = 1;
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Find sees only active objects, so these helpers throw when the name is missing or inactive.
	/// </summary>
	static string Text(string name) => GameObject.Find(name).GetComponent<exSpriteFont>().text;
	static float X(string name) => GameObject.Find(name).transform.position.x;
	/// <summary>
	/// This reads the scene list, so the prefab ball taken out by Engine.Prefab is not counted, and
	/// neither are pocketed balls once Destroy removes them.
	/// </summary>
	static GameObject[] Balls() => Engine.scene.Where(o => o.name == "ball").ToArray();

	/// <summary>
	/// Raycast keeps the collider nearest the camera. Children of Paused sit at z -1, so they win
	/// over objects at z 0 under the same point.
	/// </summary>
	static void Click(GameObject target) {
		Vector3 p = target.transform.position;
		Engine.Click(p.x, p.y, Frame);
	}

	static void Click(string name) => Click(GameObject.Find(name));

	// Loads Game and plays its countdown, so the timer runs.
	static void StartRound() {
		Engine.Load("Game");
		// At 0.02 s a frame, 3.1 s is 155 frames, just past the 3-second countdown.
		Engine.Wait(3.1f, Frame);
	}

	[Fact]
	public void ButtonsOpenTheirLevels() {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Engine.Load("Home");
		// No collider lies at 500, 500, so this tap hits nothing and the level stays Home.
		Engine.Click(500, 500, Frame);
		Click("button_moregames");
		Assert.Equal("Home", Engine.Level);
		Assert.Contains("OpenURL market://search?q=", output.ToString());
		Click("button_ranking");
		Assert.Equal("Ranking", Engine.Level);
		Click("button_back");
		Assert.Equal("Home", Engine.Level);
		Click("button_start");
		Assert.Equal("Game", Engine.Level);
		Engine.Load("GameOver");
		Click("button_retry");
		Assert.Equal("Game", Engine.Level);
		Engine.Load("GameOver");
		Click("button_back");
		Assert.Equal("Home", Engine.Level);
	}

	[Fact]
	public void RoundSetsUpNineBallsAndCountsDown() {
		// The shot count is set to a non-zero value so the next assert proves that loading Game
		// resets it.
		GameController.shot = 4;
		Engine.Load("Game");
		Assert.Equal(0, GameController.shot);
		GameObject[] balls = Balls();
		Assert.Equal(new[] { "-120 70", "0 70", "120 70", "-120 -70", "0 -70", "120 -70", "-120 -210", "0 -210", "120 -210" },
			balls.Select(b => b.transform.position.x + " " + b.transform.position.y));
		Assert.Equal(9, balls.Select(b => b.GetComponent<exSprite>().color).Distinct().Count());
		Assert.Equal("3", Text("CountDownNum"));
		// Taps on a ball or on pause_button do nothing before the timer starts.
		Click(balls[0]);
		Click("pause_button");
		Engine.Wait(1, Frame);
		Assert.Equal("2", Text("CountDownNum"));
		Engine.Wait(1, Frame);
		Assert.Equal("1", Text("CountDownNum"));
		Assert.False(GameController.timer_start);
		Engine.Wait(1, Frame);
		// Hidden objects are parked at x 10000; the pause test sees them return to x 0.
		Assert.Equal(10000, X("CountDownNum"));
		Assert.Equal(10000, X("CountDownBackground"));
		Assert.Equal(10000, X("Paused"));
		Assert.True(GameController.timer_start);
		Assert.Equal(0, GameController.shot);
		Assert.Equal(new Vector3(), balls[0].GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void BallsSpinOnlyWhileTheTimerRuns() {
		Engine.Load("Game");
		Transform ball = Balls()[0].transform;
		float angle = ball.angle;
		Engine.Wait(2.9f, Frame);
		Assert.Equal(angle, ball.angle);
		Engine.Wait(0.2f, Frame);
		angle = ball.angle;
		Engine.Wait(1, Frame);
		// Adding 360 before % 360 undoes a wrap by Rotate. For example, a turn from 300 to 30
		// gives -270, then 90.
		Assert.Equal(90, (ball.angle - angle + 360) % 360, 1.0);
		Click("pause_button");
		angle = ball.angle;
		Engine.Wait(1, Frame);
		Assert.Equal(angle, ball.angle);
	}

	[Fact]
	public void TappingABallShootsItAlongItsArrow() {
		StartRound();
		GameObject ball = Balls()[4];
		// The middle ball stands at 0 -70, off the world's origin, so a force from the arrow's
		// world position would not follow the arrow.
		Vector3 start = ball.transform.position;
		// The ball's only child is BallDirection, 100 above it locally, so this is the arrow
		// turned by the ball's angle.
		Vector3 arrow = ball.transform.Cast<Transform>().Single().position - start;
		Click(ball);
		Assert.Equal("1", Text("Shot"));
		Vector3 moved = ball.transform.position - start;
		// Step runs Update before MoveBodies, so the click frame already moves the ball by
		// velocity × 0.02. The test expects a velocity of 20 × arrow.
		Assert.Equal(20 * arrow.x * Frame, moved.x, 0.01);
		Assert.Equal(20 * arrow.y * Frame, moved.y, 0.01);
	}

	[Fact]
	public void PauseLeavesItsTimeOutAndBackGoesHome() {
		StartRound();
		Engine.Wait(1, Frame);
		Assert.Equal(GameController.time.ToString("0.00"), Text("Time"));
		Click("pause_button");
		Assert.Equal(0, X("Paused"));
		Assert.Equal(0, X("CountDownBackground"));
		Assert.Equal(0, Time.timeScale);
		string paused = Text("Time");
		// With timeScale 0, deltaTime is 0, so the round's time must not change.
		Engine.Wait(2, Frame);
		Assert.Equal(paused, Text("Time"));
		Click("button_resume");
		Assert.Equal(10000, X("Paused"));
		Engine.Wait(1, Frame);
		Assert.Equal(float.Parse(paused) + 1, GameController.time, 0.1);
		Click("pause_button");
		Click("button_back");
		Assert.Equal("Home", Engine.Level);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PocketingAllNineEndsTheRound() {
		StartRound();
		// One shot is taken first, so the GameOver screen has a shot count of 1 to show.
		Click(Balls()[0]);
		Vector3 pocket = GameObject.Find("pocket").transform.position;
		foreach (GameObject ball in Balls()) {
			// All balls sit still on one pocket, well inside the 25 + 50 reach. Each enters the
			// trigger in the next Step.
			ball.transform.position = pocket;
			ball.GetComponent<Rigidbody>().velocity = new Vector3();
		}
		Engine.Step(Frame);
		Assert.Empty(Balls());
		Engine.Step(Frame);
		Assert.Equal("GameOver", Engine.Level);
		Assert.Equal(GameController.time.ToString("0.00"), Text("time"));
		Assert.Equal("1", Text("shot"));
	}

	[Fact]
	public void GameOverShowsTheSumAndMarksAFirstScore() {
		GameController.time = 42.37f;
		GameController.shot = 6;
		Engine.Load("GameOver");
		Assert.Equal(new[] { "42.37", "6", "42.37 + 6 x 5", "72.37" }, new[] { "time", "shot", "siki", "sum" }.Select(Text));
		// Scores are zero-padded to 00000000.00, so ordinal string order matches numeric order.
		// Empty slots hold 99999999, which sorts last. Here 42.37 + 6 × 5 gives 72.37.
		Assert.Equal("00000072.37|99999999|99999999|99999999|99999999", PlayerPrefs.GetString("HighScores"));
		Assert.NotNull(GameObject.Find("new"));
		Assert.Equal("1st", Text("newNum"));
		exSpriteFont sum = GameObject.Find("sum").GetComponent<exSpriteFont>();
		Assert.Equal(new Color(1, 0, 0, 1), sum.topColor);
		Assert.Equal(new Color(1, 0, 0, 1), sum.botColor);
	}

	[Theory]
	[InlineData(15, "2nd")]
	[InlineData(25, "3rd")]
	[InlineData(45, "5th")]
	[InlineData(60, null)]
	public void GameOverKeepsTheBestFiveAndShowsTheRank(float time, string rank) {
		// Five scores are stored, so 15 pushes 50 out. A time of 60 beats none of them and is left
		// out.
		PlayerPrefs.SetString("HighScores", "00000010.00|00000020.00|00000030.00|00000040.00|00000050.00");
		GameController.time = time;
		GameController.shot = 0;
		Engine.Load("GameOver");
		string[] scores = PlayerPrefs.GetString("HighScores").Split('|');
		Assert.Equal(scores.OrderBy(s => s, StringComparer.Ordinal), scores);
		// With no shots, the sum equals the time, so the padded time is the stored entry.
		Assert.Equal(rank != null, scores.Contains(string.Format("{0:00000000.00}", time)));
		Assert.Equal(5, scores.Length);
		Assert.Equal(rank, GameObject.Find("newNum")?.GetComponent<exSpriteFont>().text);
		Assert.Equal(rank != null, GameObject.Find("new") != null);
	}

	[Fact]
	public void RankingShowsTheStoredScores() {
		// Slots holding 99999999 show as --.--, and the leading zeros of stored scores are dropped
		// on screen.
		PlayerPrefs.SetString("HighScores", "00000031.10|00000054.28|99999999|99999999|99999999");
		Engine.Load("Ranking");
		Assert.Equal(new[] { "31.10", "54.28", "--.--", "--.--", "--.--" }, Enumerable.Range(1, 5).Select(i => Text("ScoreNum" + i)));
	}
}
