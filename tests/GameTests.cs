/*
 * Drives the example scene through the engine loop. Each test builds a fresh scene with
 * Game.Build, runs it for a given number of seconds with keys held, then checks speed, track
 * spawning, rolling, steering, nitro, prizes, shield, losing, saved progress, the menu ship, the
 * surface mover and the camera. Saved values live in a file that outlasts each test, so checks on
 * them compare against what was read rather than fixed numbers.
 */
using UnityEngine;
using Xunit;
using static GameController;

public class GameTests {
	GameController gc;
	PlayerControl pl;

	/// <summary>
	/// One frame runs every Start, so the controller's Instance and loaded cristals exist before a
	/// test acts. immune defaults to true, which the last test expects to keep the run going past
	/// an obstacle.
	/// </summary>
	void Start(GameMode mode = GameMode.Normal, bool immune = true)
	{
		gc = Game.Build(mode);
		gc.immunityActive = immune;
		Game.Run(1 / 60f);
		pl = Object.FindObjectOfType<PlayerControl>();
	}

	[Theory]
	[InlineData(GameMode.Easy, 15)]
	[InlineData(GameMode.Normal, 20)]
	[InlineData(GameMode.Hard, 25)]
	public void RunStartsAtItsModeSpeed(GameMode mode, float speed)
	{
		Start(mode);
		Assert.Equal(speed, pl.speed, 0.01f);
	}

	[Fact]
	public void PlayerFliesFromBlockToBlockThroughAnEndlessTube()
	{
		Start();
		GameObject first = pl.target.gameObject, second = gc.lastBlock;
		Game.Run(1);
		float z = pl.transform.position.z;
		// At the Normal speed of 20 the player should be near z 20 after one second, with the
		// score following z.
		Assert.InRange(z, 19, 21);
		Assert.InRange(gc.score, z - 2, z + 1);
		Game.Run(3);
		Assert.Equal(second, pl.target.gameObject);
		Assert.True(!first);
		GameObject previous = gc.lastBlock.GetComponent<EndBlock>().previousBlock;
		Assert.Equal(gc.lastBlock, previous.GetComponent<EndBlock>().nextBlock);
		// Blocks at 80 and 120 mean two blocks were spawned after the one at 40, each at the
		// previous block's end.
		Assert.Equal(new Vector3(0, 0, 80), previous.transform.position);
		Assert.Equal(new Vector3(0, 0, 120), gc.lastBlock.transform.position);
	}

	[Fact]
	public void HeldKeysRollAroundTheTubeFasterUntilReleased()
	{
		Start();
		Game.Run(1.5f, KeyCode.D);
		Assert.InRange(pl.rotated.localEulerAngles.z, 100, 300);
		Assert.Equal(pl.rotated.localEulerAngles.z, pl.plInTube2.localEulerAngles.z, 0.01f);
		Assert.InRange(gc.ships[0].transform.localEulerAngles.z, 336, 338);
		Assert.InRange(pl.speedRotate, 450, 456);
		Game.Run(0.5f);
		Assert.Equal(200, pl.speedRotate);
		float roll = pl.rotated.localEulerAngles.z;
		Game.Run(0.2f, KeyCode.A);
		Assert.InRange(pl.rotated.localEulerAngles.z, roll - 60, roll - 10);
		Start(GameMode.Hard);
		Game.Run(1.5f, KeyCode.D);
		Assert.True(pl.speedRotate > 1000);
	}

	[Fact]
	public void ShipTurnsTowardItsOwnWaypointsTwentyAhead()
	{
		Start();
		// Turns the ship 40 degrees off course; after one second its heading should be back
		// between 1 and 39.
		pl.ship.rotation = Quaternion.Euler(0, 40, 0);
		Game.Run(1);
		Assert.InRange(pl.ship.eulerAngles.y, 1, 39);
		Assert.Equal(pl.ship.eulerAngles, pl.plInTube.eulerAngles);
		Transform wayPoint = pl.targetShip.GetComponent<EndBlock>().wayPoints[pl.idWpShip];
		Assert.InRange(Vector3.Distance(pl.ship.position, wayPoint.position), 19.5f, 30);
	}

	[Fact]
	public void NitroWidensTheViewThenWearsOff()
	{
		Start();
		Game.Run(1.5f);
		Assert.Equal(5, pl.nitroMultiply);
		Assert.InRange(Camera.main.fieldOfView, 70, 80);
		Game.Run(1.5f);
		Assert.Equal(1, pl.nitroMultiply);
		Assert.InRange(Camera.main.fieldOfView, 70, 90);
	}

	[Fact]
	public void PrizesAddCristalsAndGoWhole()
	{
		Start();
		int cristals = gc.cristals;
		Transform prize = pl.target.Find("prize_2");
		Game.Run(1);
		Assert.Equal(cristals + 20, gc.cristals);
		Assert.True(!prize);
	}

	[Fact]
	public void ShieldTakesOneHitAndTheRunGoesOn()
	{
		Start(immune: false);
		Transform obstacle = pl.target.Find("obstacle");
		Game.Run(1.5f);
		Assert.True(!obstacle);
		Assert.Equal(0, gc.shieldValue);
		Assert.Equal("0", gc.shieldText.text);
		Assert.False(gc.shieldActive || gc.shielEffect.activeSelf || gc.shipsShield[0].activeSelf);
		Assert.True(pl.enabled && gc.wndGame.activeSelf && !gc.wndLose.activeSelf);
	}

	[Fact]
	public void ObstacleWithoutShieldLosesUnlessImmune()
	{
		// Runs a loss with the timer at 0 and again at 50. Cristals are raised by one first, so
		// the saved value, that count plus the 20 the run collects, must come from this run.
		foreach (float timer in new[] { 0f, 50f })
		{
			Start(immune: false);
			gc.shieldActive = false;
			gc.Timer = timer;
			int cristals = ++gc.cristals;
			Game.Run(1.5f);
			Assert.True(!pl.enabled && !gc.wndGame.activeSelf && gc.wndLose.activeSelf);
			Assert.Equal(cristals + 20, PlayerPrefs.GetInt("cristals"));
			Assert.InRange(gc.Timer, timer == 0 ? 119.8f : 48, timer == 0 ? 120 : 49);
		}
		Start();
		gc.shieldActive = false;
		Transform obstacle = pl.target.Find("obstacle");
		Game.Run(1.5f);
		Assert.True(pl.enabled && obstacle && !gc.wndLose.activeSelf);
	}

	[Fact]
	public void ProgressIsKeptForTheNextRun()
	{
		Start();
		// Adding one to the stored best guarantees the new score beats it, whatever earlier runs
		// saved.
		int cristals = ++gc.cristals, best = PlayerPrefs.GetInt("bestScore") + 1;
		gc.score = best;
		gc.SavePlayerPrefs();
		Start();
		Assert.Equal(cristals, gc.cristals);
		gc.SavePlayerPrefs();
		Assert.Equal(best, PlayerPrefs.GetInt("bestScore"));
	}

	[Fact]
	public void MenuShipTurnsOnItsOwn()
	{
		Start();
		Game.Run(1);
		// With speedMenu set to 30 in Build, one second is expected to give 30 degrees about y.
		Assert.Equal(30, Game.menuShip.eulerAngles.y, 0.5f);
	}

	[Fact]
	public void LeaningObjectSettlesOnTheSurfaceNormal()
	{
		Start();
		Transform mover = Object.FindObjectOfType<MoveOnNormals>().transform;
		Game.Run(2);
		Vector3 centre = Game.surface.transform.position;
		Assert.True(Vector3.Distance(mover.up, (mover.position - centre).normalized) < 0.01f);
		// Surface radius 100 plus the mover's distance of 1 gives 101 from the centre, with up
		// pointing straight away from it.
		Assert.Equal(Game.surface.radius + 1, Vector3.Distance(mover.position, centre), 0.01f);
	}

	[Fact]
	public void CameraFollowsBehindAndAboveLookingAtThePlayer()
	{
		Start();
		Game.Run(3);
		Transform camera = Camera.main.transform;
		// The camera is expected to sit 5 above and 10 behind the player, looking at it.
		Assert.True(Vector3.Distance(camera.position, pl.transform.position + new Vector3(0, 5, -10)) < 0.1f);
		Assert.True(Vector3.Distance(camera.rotation * Vector3.forward, (pl.transform.position - camera.position).normalized) < 0.01f);
	}
}
