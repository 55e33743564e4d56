// The host's part of Unity's player: builds each level with only the objects that the scripts look
// up by name, with the components that they get; no art.
using UnityEngine;

public static class Scenes {
	public const float Frame = 0.02f;

	public static void Register() {
		Engine.Register("Home", () => {
			Script<Home>("Home").gameObject.AddComponent<Button>();
			Make("button_start", 0, 0, 40);
			Make("button_ranking", 0, -100, 40);
			Make("button_moregames", 0, -200, 40);
			Make("button_worldranking", 0, -300, 40);
		});
		Engine.Register("Game", () => {
			GameObject ball = Make("ball", 0, 0, 25);
			ball.tag = "Ball";
			ball.AddComponent<exSprite>();
			ball.AddComponent<Rigidbody>().drag = 8;
			ball.AddComponent<Ball>().speed = 90;
			Make("BallDirection", 0, 100).transform.parent = ball.transform;
			Engine.Prefab(ball);
			Script<GameController>("GameController").ball = ball;
			Make("Time", -150, 250, 0, "0.00");
			Make("Shot", 150, 250, 0, "0");
			Make("CountDownNum", 0, -70, 0, "3");
			Make("CountDownBackground", 0, -70);
			Make("pause_button", 170, 300, 30);
			GameObject paused = Make("Paused", 0, -70);
			paused.transform.localPosition.z = -1;
			Make("button_resume", 0, 0, 40).transform.parent = paused.transform;
			Make("button_back", 0, -100, 40).transform.parent = paused.transform;
			// A table round the 3x3 grid, with pockets at its corners and the middle of its sides.
			foreach (float x in new float[] { -230, 0, 230 }) {
				foreach (float y in new float[] { 180, -70, -320 }) {
					if (x == 0 && y == -70) continue;
					GameObject pocket = Make("pocket", x, y, 50);
					pocket.GetComponent<Collider>().isTrigger = true;
					pocket.AddComponent<Pocket>();
				}
			}
		});
		Engine.Register("GameOver", () => {
			Script<GameOver>("GameOver").gameObject.AddComponent<Button>();
			Make("time", 0, 200, 0, "");
			Make("shot", 0, 150, 0, "");
			Make("siki", 0, 100, 0, "");
			Make("sum", 0, 50, 0, "");
			Make("new", -100, 0, 0, "new");
			Make("newNum", 0, 0, 0, "");
			Make("button_retry", -100, -150, 40);
			Make("button_back", 100, -150, 40);
		});
		Engine.Register("Ranking", () => {
			Script<HighScore>("Ranking").gameObject.AddComponent<Button>();
			for (int i = 1; i <= 5; i++) Make("ScoreNum" + i, 0, 250 - 60 * i, 0, "--.--");
			Make("button_back", 0, -200, 40);
		});
	}

	static T Script<T>(string name) where T : MonoBehaviour, new() => new GameObject(name).AddComponent<T>();

	// An object at x, y, tappable within radius when it is above 0, with the text when one is given.
	static GameObject Make(string name, float x, float y, float radius = 0, string text = null) {
		GameObject o = new GameObject(name);
		o.transform.localPosition = new Vector3(x, y, 0);
		if (radius > 0) o.AddComponent<Collider>().radius = radius;
		if (text != null) o.AddComponent<exSpriteFont>().text = text;
		return o;
	}
}
