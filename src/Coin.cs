/*
 * A Player-layer collider entering credits a coin and hands this object back to ObjectBuffer.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if (LayerMask.LayerToName(other.gameObject.layer) == "Player") {
			Player.Self.SetGainCoin();
			ObjectBuffer.DestroyBufferObject(this.gameObject);
		}
	}
}
