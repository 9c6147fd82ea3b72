using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part on the stand-in in stubs/UnityEngine. It builds the scene, runs one
/// frame per line read from standard input with the input that the line names, and prints what came of it.
/// </summary>
public class Program {

	public static GameManager gameManager;
	public static Kisser[] kissers;

	public static void Main () {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Build();
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(Frame(line));
		foreach (var kisser in kissers) {
			Console.WriteLine(kisser.direction + " segments (x y scale):");
			foreach (var segment in kisser.GetTongue().GetSegments() ?? new GameObject[0]) {
				var t = segment.transform;
				Console.WriteLine($"{t.position.x:0.###} {t.position.y:0.###} {t.localScale.x:0.###}");
			}
		}
	}

	public static void Build () {
		Engine.Clear();
		Screen.width = 800;
		Screen.height = 600;
		Time.deltaTime = 1 / 60f;
		gameManager = new GameObject().AddComponent<GameManager>();
		new GameObject().AddComponent<TouchController>();
		var template = new GameObject();
		template.AddComponent<TongueSegment>();
		template.AddComponent<TongueCollider>();
		kissers = new[] { AddKisser(Kisser.Direction.Right, -3, template), AddKisser(Kisser.Direction.Left, 3, template) };
	}

	static Kisser AddKisser (Kisser.Direction direction, float x, GameObject template) {
		var kisser = new GameObject().AddComponent<Kisser>();
		kisser.direction = direction;
		kisser.transform.position = new Vector3(x, 0, 0);
		var tongue = Child(kisser.transform, 0, 0).gameObject;
		tongue.AddComponent<Tongue>();
		var renderer = tongue.AddComponent<TongueRendererSimple>();
		renderer.template = template;
		renderer.tongueBase = Child(tongue.transform, 0, 0);
		// The tip lies 2 units towards the other Kisser, and 1 higher.
		renderer.tongueTip = Child(tongue.transform, x < 0 ? 2 : -2, 1);
		return kisser;
	}

	static Transform Child (Transform parent, float x, float y) {
		var child = new GameObject().transform;
		child.parent = parent;
		child.localPosition = new Vector3(x, y, 0);
		return child;
	}

	/// Runs one frame with the input that the line names: "mouse move|down|hold|up X Y",
	/// "touch ID began|moved|stationary|ended|canceled X Y DX DY" or "space", several separated by ';'.
	public static string Frame (string line) {
		var touches = new List<Touch>();
		Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
		Input.keysDown.Clear();
		foreach (var part in line.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
			var words = part.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var numbers = words.Skip(words[0] == "touch" ? 3 : 2).Select(float.Parse).ToArray();
			if (words[0] == "space") {
				Input.keysDown.Add("space");
			} else if (words[0] == "mouse") {
				Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
				Input.mouseDown = words[1] == "down";
				Input.mouseHeld = words[1] == "down" || words[1] == "hold";
				Input.mouseUp = words[1] == "up";
			} else {
				var phase = Enum.Parse<TouchPhase>(words[2], true);
				touches.Add(new Touch { fingerId = int.Parse(words[1]), phase = phase, position = new Vector2(numbers[0], numbers[1]), deltaPosition = new Vector2(numbers[2], numbers[3]) });
			}
		}
		Input.touches = touches.ToArray();
		Engine.Frame();
		return $"fight {gameManager.fightStarted}" + string.Concat(kissers.Select(k =>
			$"; {k.direction} vertical {k.GetTongue().vertical:0.###} horizontal {k.GetTongue().horizontal:0.###}"));
	}
}
