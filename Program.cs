// The host's part: builds the scene, plays typed lines and prints what the screen would show.
using System;
using UnityEngine;
using UnityEngine.UI;

// Reads commands from standard input, runs the engine frame by frame and prints what the screen
// shows after each command. "wait s" runs round(s × 60) frames. Any other line places the mouse at
// the given x and y and runs one frame with that button down. After each command it prints the
// background colour, the sphere count, any conclusion text that is shown and each sphere on
// screen.
var player = Program.Build();
for (string line; (line = Console.ReadLine()) != null;)
{
	var w = line.Split(' ');
	if (w[0] == "wait")
		for (var n = MathF.Round(float.Parse(w[1]) * 60); n > 0; n--)
			Engine.Frame();
	else
	{
		Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
		// left gives 0 and right gives 1; any other word gives -1, which means no button.
		Input.buttonDown = Array.IndexOf(new[] { "left", "right" }, w[0]);
		Engine.Frame();
	}
	var c = Camera.main.backgroundColor;
	var spheres = GameObject.FindGameObjectsWithTag("Element");
	Console.WriteLine($"background {c.r:0.000} {c.g:0.000} {c.b:0.000}, {spheres.Length} spheres");
	if (player.conclusionText.gameObject.activeSelf)
		Console.WriteLine(player.conclusionText.text);
	foreach (var o in spheres)
	{
		var p = Camera.main.WorldToScreenPoint(o.transform.position);
		if (p.z > 0 && p.x is >= 0 and <= Screen.width && p.y is >= 0 and <= Screen.height)
			Console.WriteLine($"sphere {p.x:0} {p.y:0}" + (o.GetComponent<AudioSource>().isPlaying ? " burst" : ""));
	}
}

public partial class Program
{
	// From an empty scene. The sphere template stays out of it, as a prefab does.
	public static Player Build()
	{
		Engine.Clear();
		var camera = new GameObject();
		camera.transform.position = new Vector3(0, 6, 0);
		Camera.main = camera.AddComponent<Camera>();
		var sphere = new GameObject { tag = "Element" };
		// Taken out of the scene list so that Frame runs none of its scripts and the tag search
		// misses it.
		Engine.scene.Remove(sphere);
		sphere.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[6] };
		sphere.AddComponent<Renderer>();
		sphere.AddComponent<AudioSource>();
		sphere.AddComponent<Collider>();
		sphere.AddComponent<SphereBehaviour>();
		var bouncing = sphere.AddComponent<BouncingMesh>();
		bouncing.startWhenAwake = false;
		bouncing.minX = bouncing.minY = bouncing.minZ = -0.02f;
		bouncing.maxX = bouncing.maxY = bouncing.maxZ = 0.02f;
		var player = camera.AddComponent<Player>();
		player.conclusionText = new GameObject().AddComponent<Text>();
		player.sphere = sphere;
		return player;
	}
}
