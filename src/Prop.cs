using UnityEngine;

/// <summary>
/// A pickup at a prop point. PropI follows GamePanel's random prop: 0 Bomb, 1 Bullet, 2 Gear,
/// 3 GunBox, 4 HP, 5 Shield, and touching the player gives the same effect.
/// </summary>
public class Prop : MonoBehaviour {
	public int PropI;

	void OnTriggerEnter(Collider other) {
		if (LayerMask.LayerToName(other.gameObject.layer) == "Player") {
			switch (PropI) {
				case 0:
					Player.Self.SetBombPropEffect(8f);
					break;
				case 1:
					Player.Self.SetBuffCritical(30f, 10f);
					break;
				case 2:
					Player.Self.SetBuffSpeed(1.5f, 10f);
					break;
				case 3:
					DataManager.CurChapterManagerScript.PlayerGetRandomGun();
					break;
				case 4:
					Player.Self.SetRecoverHPEffect();
					break;
				case 5:
					Player.Self.SetBuffShield();
					break;
			}
			ObjectBuffer.DestroyBufferObject(this.gameObject);
		}
	}
}
