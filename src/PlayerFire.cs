using UnityEngine;
using System;

/// <summary>
/// One gun under the player. Only the active gun updates, and it fires while the player is in the
/// Attack state. Attack, magazine and critical chance grow with the gun's saved level.
/// </summary>
public class PlayerFire : MonoBehaviour
{
	public int Attack;
	public int AttackUpWithLevel;
	public int MaxBulletNumber;
	public int MaxBulletNumberUpWithLevel;
	public float CriticalMultiple;
	public float CriticalMultipleUpWithLevel;
	public float FireCD;
	[NonSerialized]
	public float CurFireCD;
	[NonSerialized]
	public int CurBulletNumber;
	public GameObject BulletShellObj;
	private int GunI;
	private float TempFireCD;
	private Transform ThisTF;
	private RaycastHit Hit;

	void Awake ()
	{
		ThisTF = transform;
		CurFireCD = FireCD;
	}

	void Start ()
	{
		GunI = Array.IndexOf (Player.Self.PlayerFireScripts, this);
		CurBulletNumber = GetMaxBulletNumber ();
	}

	void Update ()
	{
		// A finished reload refills to the magazine of the current level.
		if (Player.Self.IsReloadSuccess) {
			Player.Self.IsReloadSuccess = false;
			CurBulletNumber = GetMaxBulletNumber ();
		}

		if (DataManager.IsDeltaTimeZero) {
			return;
		}

		if (TempFireCD > 0) {
			TempFireCD -= DataManager.DeltaTime;
		}

		// An empty gun keeps asking, as a reload cut short by a melee strike or a revive is dropped.
		if (CurBulletNumber <= 0) {
			Player.Self.IsReload = true;
		} else if (Player.Self.PlayerStateType == Player.PlayerStateTypeEnum.Attack && TempFireCD <= 0) {
			Fire ();
			TempFireCD = CurFireCD;
		}
	}

	private void Fire ()
	{
		CurBulletNumber--;
		Player.Self.SetGunLight ();
		ObjectBuffer.InstantiateObject (BulletShellObj, ThisTF.position, Player.ThisTF.rotation);

		// The shot is cast flat at the height used for line of sight, along the way the player faces.
		Vector3 firePos = Player.ThisTF.position;
		firePos.y = DataManager.CheckAttackMaskY;
		if (Physics.Raycast (firePos, Player.ThisTF.forward, out Hit, Mathf.Infinity, DataManager.PlayerBullentLayerMask)) {
			Transform hitTF = Hit.transform;
			int attack = Player.Self.GetBulletAttack (GunI);
			if (LayerMask.LayerToName (hitTF.gameObject.layer) == "Zombie") {
				Zombie zombieScript = hitTF.GetComponent <Zombie> ();
				if (Player.Self.GetIsCritical (GunI)) {
					// The critical text is placed first, as it only shows for a zombie still alive.
					zombieScript.SetCriticalObj ();
					attack *= 2;
				}
				zombieScript.ReceiveAttack (attack);
			} else if (LayerMask.LayerToName (hitTF.gameObject.layer) == "Breakable") {
				hitTF.GetComponent <Breakable> ().ReceiveAttack (attack);
			}
		}
	}

	public int GetAttack ()
	{
		return Attack + AttackUpWithLevel * DataManager.Self.SaveGunLevels [GunI];
	}

	public float GetCritical ()
	{
		return CriticalMultiple + CriticalMultipleUpWithLevel * DataManager.Self.SaveGunLevels [GunI];
	}

	private int GetMaxBulletNumber ()
	{
		return MaxBulletNumber + MaxBulletNumberUpWithLevel * DataManager.Self.SaveGunLevels [GunI];
	}
}
