// The start: builds the scene that the editor holds and runs it at 60 frames a second.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game {
	public static Transform menuShip;
	public static Collider surface;

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Gives the new object a sphere collider of the given radius and a tag equal to its name.
	/// </summary>
	static Collider Trigger(string name, Transform parent, float x, float y, float z, float radius)
	{
		var collider = Make(name, parent, x, y, z, name).AddComponent<Collider>();
		collider.radius = radius;
		return collider;
	}

	/// <summary>
	/// Clears the engine first, so each call starts a new scene with no objects, contacts, time or
	/// keys left from an earlier one.
	/// </summary>
	public static GameController Build(GameController.GameMode mode)
	{
		EngineLoop.Clear();
		var prefabs = Make("prefabs");
		// The template and everything under it stay inactive, so the engine loop neither updates
		// its scripts nor checks its colliders; only clones made by Instantiate take part.
		prefabs.SetActive(false);
		var block = Make("block", prefabs.transform);
		// Four waypoints sit at local z 10, 20, 30 and 40. The last one marks the block's end,
		// where SpawnBlock puts the next block, so each block is 40 long.
		block.AddComponent<EndBlock>().wayPoints = Enumerable.Range(1, 4).Select(i => Make("wayPoint", block.transform, 0, 0, i * 10).transform).ToArray();
		Trigger("prize_1", block.transform, 0, -3, 12, 1);
		// The collider sits on a child of another object named prize_2, so Find("prize_2") on a
		// block returns that parent, not the collider's own object.
		Trigger("prize_2", Make("prize_2", block.transform, 0, -3, 18).transform, 0, 0, 0, 1);
		Trigger("nitro", block.transform, 0, -3, 24, 1);
		Trigger("obstacle", block.transform, 0, -3, 30, 1);
		Trigger("endTube", block.transform, 0, 0, 35, 1);
		var first = Object.Instantiate(block, new Vector3(0, 0, 0), Quaternion.identity);
		var second = Object.Instantiate(block, new Vector3(0, 0, 40), Quaternion.identity);
		first.GetComponent<EndBlock>().nextBlock = second;
		second.GetComponent<EndBlock>().previousBlock = first;

		var gc = Make("GameController").AddComponent<GameController>();
		gc.gameMode = mode;
		gc.blocks = new[] { block };
		gc.lastBlock = second;
		gc.shieldActive = true;
		gc.shieldValue = 1;
		gc.shielEffect = Make("shieldEffect");
		gc.shieldText = Make("shieldText").AddComponent<Text>();
		gc.soundsManager = Make("sounds").AddComponent<AudioSource>();
		gc.soundsBox = new[] { "prize_1", "prize_2", "shield hit", "lose" }.Select(n => new AudioClip { name = n }).ToArray();
		gc.wndGame = Make("wndGame");
		gc.wndLose = Make("wndLose");
		gc.wndLose.SetActive(false);

		var player = Make("player");
		player.AddComponent<Collider>().radius = 1;
		var pl = player.AddComponent<PlayerControl>();
		pl.target = pl.targetShip = first.transform;
		pl.ship = Make("ship", player.transform).transform;
		pl.plInTube = Make("plInTube", player.transform).transform;
		pl.plInTube2 = Make("plInTube2", player.transform).transform;
		pl.rotated = Make("rotated", player.transform).transform;
		pl.speedParticles = Make("speedParticles").AddComponent<ParticleSystem>();
		pl.nitroTimeMax = 1;
		pl.nitroMultiply = 1;
		// The model hangs 3 below the player, level with the block's triggers at y -3. With radii
		// of 1, it touches one when their centres come within 2.
		var model = Trigger("shipModel", pl.rotated, 0, -3, 0, 1).gameObject;
		model.AddComponent<PlayerColliders>();
		gc.ships = new[] { model };
		gc.shipsShield = new[] { Make("shipShield", model.transform) };

		var camera = Make("camera", null, 0, 20, -30, "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollowCSharp>().target = player.transform;

		var menu = Make("menuShip", null, -50, 0, 0).AddComponent<PlayerColliders>();
		menu.menu = true;
		menu.speedMenu = 30;
		menuShip = menu.transform;

		// Layer 8 matches the mask 1 << 8 = 256 below, so the mover's raycast sees only this
		// sphere. It has radius 100 and centre y -100, so its top is at y 0, 2 below the mover.
		surface = Trigger("surface", null, 50, -100, 0, 100);
		surface.gameObject.layer = 8;
		var mover = Make("mover", null, 50, 2, 0);
		mover.transform.localRotation = Quaternion.Euler(30, 0, 0);
		var onNormals = mover.AddComponent<MoveOnNormals>();
		onNormals.raycastLength = 10;
		onNormals.raycastMask = new LayerMask { value = 1 << 8 };
		onNormals.distance = 1;
		onNormals.player = player.transform;
		return gc;
	}

	public static void Run(float seconds, params KeyCode[] keys)
	{
		// Steps round(seconds × 60) frames of 1/60 s with the same keys held throughout. For
		// example, 1.5 s gives 90 frames, and anything under 1/120 s gives none.
		for (int i = (int)Math.Round(seconds * 60); i > 0; i--) EngineLoop.Step(1 / 60f, keys);
	}

	static void Main(string[] args)
	{
		// args[0] names the mode, and each later argument is key:seconds, such as D:1.5, with -
		// for no key; one state line is printed after each.
		var gc = Build(Enum.Parse<GameController.GameMode>(args[0]));
		var pl = Object.FindObjectOfType<PlayerControl>();
		foreach (var hold in args.Skip(1).Select(a => a.Split(':')))
		{
			Run(float.Parse(hold[1]), hold[0] == "-" ? new KeyCode[0] : new[] { Enum.Parse<KeyCode>(hold[0]) });
			Console.WriteLine($"time {Time.time:0.00} z {pl.transform.position.z:0.0} last block {gc.lastBlock.transform.position.z:0} score {gc.score} speed {pl.speed:0.00} x{pl.nitroMultiply} cristals {gc.cristals} shield {gc.shieldValue} fov {Camera.main.fieldOfView:0} roll {pl.rotated.localEulerAngles.z:0} lost {gc.wndLose.activeSelf}");
		}
	}
}
