/*
 * Marks a track block, listing its waypoints in order and linking it to the blocks before and
 * after it.
 */
using UnityEngine;

public class EndBlock : MonoBehaviour {
	public Transform[] wayPoints;
	public GameObject nextBlock;
	public GameObject previousBlock;
}
