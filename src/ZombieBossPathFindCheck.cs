/*
 * Each frame, marks one direction slot in ZombiePathfind as blocked when the line between the two
 * check points hits anything on the boss pathfinding mask.
 */
using UnityEngine;

public class ZombieBossPathFindCheck : MonoBehaviour {
	public ZombiePathfind ZombiePathfindScript;

	public int DirectI;

	public Transform[] CheckPointTFs = new Transform[2];

	private void Update() {
		if (Physics.Linecast(CheckPointTFs[0].position, CheckPointTFs[1].position, DataManager.ZombieBossPathfindLayerMask)) {
			ZombiePathfindScript.direction[DirectI] = true;
		} else {
			ZombiePathfindScript.direction[DirectI] = false;
		}
	}
}
