/*
 * Holds one run's state (mode, timer, score, cristals, shield, sounds and windows) and shares it
 * through the static Instance, which Start sets; it extends the track by cloning a random template
 * onto the last block's end and saves cristals and the best score.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	public enum GameMode {Easy, Normal, Hard}
	public GameMode gameMode;
	public static GameController Instance;
	public float Timer;
	public int score;
	public int cristals;

	public GameObject[] blocks;
	public GameObject lastBlock;

	public GameObject[] ships;
	public int idShip;

	public bool shieldActive;
	public int shieldValue;
	public GameObject shielEffect;
	public GameObject[] shipsShield;
	public Text shieldText;
	public bool immunityActive;

	public AudioSource soundsManager;
	public AudioClip[] soundsBox;

	public GameObject wndGame;
	public GameObject wndLose;

	void Start () {
		Instance = this;
		cristals = PlayerPrefs.GetInt("cristals");
		UpdateShield();
	}

	void Update () {
		Timer -= Time.deltaTime;
	}

	/// <summary>
	/// The new block takes the position and rotation of the last block's final waypoint and is
	/// linked both ways. With the example blocks, whose final waypoint is 40 ahead, a last block at
	/// z 40 gives new blocks at 80 and then 120.
	/// </summary>
	public void SpawnBlock()
	{
		EndBlock last = lastBlock.GetComponent<EndBlock>();
		Transform end = last.wayPoints[last.wayPoints.Length - 1];
		GameObject block = Instantiate(blocks[Random.Range(0, blocks.Length)], end.position, end.rotation);
		last.nextBlock = block;
		block.GetComponent<EndBlock>().previousBlock = lastBlock;
		lastBlock = block;
	}

	public void UpdateShield()
	{
		shieldText.text = shieldValue.ToString();
	}

	/// <summary>
	/// Cristals are always written, but the best score only when this run beats it.
	/// </summary>
	public void SavePlayerPrefs()
	{
		PlayerPrefs.SetInt("cristals", cristals);
		if (score > PlayerPrefs.GetInt("bestScore"))
		{
			PlayerPrefs.SetInt("bestScore", score);
		}
	}
}
