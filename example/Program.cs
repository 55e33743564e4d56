// The console host: starts at Home, reads `click X Y` and `wait S` from standard input, and after each
// prints the level and every active object of its scene: name, x, y, angle and text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

Scenes.Register();
Engine.Load("Home");
Print();
string line;
while ((line = Console.ReadLine()) != null) {
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	float[] numbers = Array.ConvertAll(words[1..], w => float.Parse(w, CultureInfo.InvariantCulture));
	if (words[0] == "click") Engine.Click(numbers[0], numbers[1], Scenes.Frame);
	else if (words[0] == "wait") Engine.Wait(numbers[0], Scenes.Frame);
	else continue;
	Print();
}

static void Print() {
	Console.WriteLine("[" + Engine.Level + "]");
	foreach (GameObject o in Engine.scene.Where(o => o.active)) {
		Vector3 p = o.transform.position;
		string text = o.GetComponent<exSpriteFont>()?.text;
		Console.WriteLine(FormattableString.Invariant($"  {o.name} {p.x:0.#} {p.y:0.#} {o.transform.angle:0.#}{(text == null ? "" : " \"" + text + "\"")}"));
	}
}
