/*
 * Checks a round of the game through the stub engine. Each test gets a fresh scene from
 * Program.Build and two frames. It then plays frames with the mouse at a chosen x and checks
 * spheres, tints, background, camera yaw and the conclusion text. Turn measures how far one frame
 * turns the camera about y, in degrees a second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is shared: xunit runs one class's tests one at a time.
public class JobTests
{
	readonly Player player = Program.Build();
	static GameObject[] Spheres => GameObject.FindGameObjectsWithTag("Element");
	static Color Background => Camera.main.backgroundColor;
	bool TextShown => player.conclusionText.gameObject.activeSelf;
	static Color Tint(GameObject o) => o.GetComponent<Renderer>().material.color;
	static Vector3[] Shape(GameObject o) => o.GetComponent<MeshFilter>().mesh.vertices;
	/// <summary>
	/// For a rotation about y alone, y is sin(yaw / 2), so asin gives half the angle in radians and
	/// × 360 / π gives degrees. For example, y = 0.5 gives 60.
	/// </summary>
	static float Yaw => MathF.Asin(Camera.main.transform.rotation.y) * 360 / MathF.PI;

	public JobTests() => Play(2);

	// Frames with the mouse at x; the button is down in the first.
	static void Play(int frames, float x = 400, int button = -1)
	{
		Input.mousePosition = new Vector3(x, 300, 0);
		Input.buttonDown = button;
		for (; frames > 0; frames--)
			Engine.Frame();
	}

	// Degrees a second that one frame turns, rounded.
	static float Turn(float x)
	{
		var yaw = Yaw;
		Play(1, x);
		// × 60 frames a second, so a change of 0.2 degrees in one frame gives 12.
		return MathF.Round((Yaw - yaw) * 60);
	}

	[Fact]
	public void NewRoundHasFortyTintedSpheresOnWhite()
	{
		Assert.Equal(40, Spheres.Length);
		foreach (var p in Spheres.Select(s => s.transform.position))
			Assert.True(Math.Abs(p.x) is >= 5 and <= 45 && p.y is >= 2 and <= 10 && Math.Abs(p.z) is >= 5 and <= 40);
		Assert.DoesNotContain(default, Spheres.Select(Tint));
		Assert.Equal(Color.white, Background);
		Assert.False(TextShown);
	}

	[Fact]
	public void RestingSpheresPulseToWhiteAndBackAndSpin()
	{
		var s = Spheres[0];
		var tint = Tint(s);
		var rotation = s.transform.rotation;
		Play(78);
		Assert.True(Tint(s).g > 0.95f);
		Play(80);
		Assert.Equal(tint.g, Tint(s).g, 0.02f);
		Assert.NotEqual(rotation, s.transform.rotation);
	}

	[Fact]
	public void EdgesTurnFasterEachFrameUpToFiftyAndTheMiddleSlowsDown()
	{
		// Screen x 10 and 790 lie near the edges and 400 at the centre. The first two Turns at x =
		// 10 give -10 then -12 degrees a second, so the speed grows frame by frame.
		Assert.Equal(new[] { -10f, -12, 0, 10 }, new[] { 10f, 10, 400, 790 }.Select(Turn));
		Play(30, 790);
		Assert.Equal(new[] { 50f, 0, 40 }, new[] { 790f, 400, 790 }.Select(Turn));
	}

	[Fact]
	public void ClickingASphereBurstsItOnce()
	{
		var s = Spheres[0];
		var half = Color.Lerp(Color.white, Tint(s), 0.5f);
		var shape = Shape(s);
		// At the screen's centre no other sphere is in the way.
		s.transform.position = new Vector3(0, 6, 5);
		Play(1, 400, 0);
		Assert.True(s.GetComponent<AudioSource>().isPlaying);
		Assert.NotEqual(shape, Shape(s));
		Play(30);
		Assert.Equal(shape, Shape(s));
		Assert.Equal(half, Color.Lerp(Color.white, Tint(s), 0.5f));
		Assert.Equal(half, Background);
		Play(30, 400, 0);
		Assert.Equal(half, Background);
	}

	[Fact]
	public void SixSecondsAfterTheLastClickEndTheRound()
	{
		// The click falls in frame 303 (2 + 300 + 1). The first check comes at frame 656, which is
		// 353 frames or about 5.9 s after the click, and the second at frame 668, which is 365
		// frames or about 6.1 s after it.
		Play(300);
		Play(354, 400, 0);
		Assert.False(TextShown);
		Play(12);
		Assert.StartsWith("So, this is your mood...", player.conclusionText.text);
		Assert.True(TextShown);
	}

	[Fact]
	public void TheLastBurstEndsTheRoundThenLeftClearsAndKeepsTheColourRightStartsAnew()
	{
		foreach (var s in Spheres.Skip(1))
			s.transform.SendMessage("StartBoucing");
		Assert.False(TextShown);
		Spheres[0].transform.SendMessage("StartBoucing");
		Assert.True(TextShown);
		Play(30);
		var background = Background;
		Play(1, 400, 0);
		Assert.False(TextShown);
		Assert.Empty(Spheres);
		Assert.Equal(background, Background);
		Play(1, 400, 1);
		Assert.Equal(40, Spheres.Length);
		Assert.Equal(Color.white, Background);
	}

	[Fact]
	public void BouncingMeshStartsWhenAwakeAndCanDestroyItself()
	{
		var o = new GameObject();
		o.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[1] };
		var bouncing = o.AddComponent<BouncingMesh>();
		bouncing.destroyAfterFirstLoop = true;
		bouncing.maxY = 1;
		Play(1);
		Assert.NotEqual(new Vector3[1], Shape(o));
		Play(30);
		Assert.DoesNotContain(o, Engine.scene);
	}
}
