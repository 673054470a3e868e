/*
 * An object with hit points that breaks when its HP first reaches zero. It then plays a sound,
 * spawns an effect, damages zombies in camera view within AttackMaxDistance, and swaps to its
 * damaged model or destroys itself. While the main camera's trigger overlaps it, its transform
 * occupies a slot in a shared array.
 */
using UnityEngine;

public class Breakable : MonoBehaviour
{
	public int CurHP;
	public GameObject BoomEffect;
	public int Attack;
	public GameObject OriginalObj;
	public GameObject DamageObj;
	public AudioClip DestroyAudioClip;
	public float AttackMaxDistance = 4;

	/// <summary>
	/// Holds the slot this object uses in CameraWithinBreakableTFs; -1 means it holds none.
	/// </summary>
	int CameraWithinIndex = -1;

	Transform ThisTF;
	Transform TempTF;

	void Awake ()
	{
		ThisTF = transform;
	}

	void Start ()
	{
		
	}

	public void ReceiveAttack (int attack)
	{
		// Further hits after breaking do nothing. For example, CurHP 5 hit for 8 becomes -3, and
		// the break sequence runs only that once.
		if (CurHP <= 0)
		{
			return;
		}

		CurHP -= attack;

		if (CurHP <= 0)
		{
			DataManager.Self.SetPlayEffectAC (DestroyAudioClip, 0.5f);
			if (BoomEffect != null)
            {
				ObjectBuffer.InstantiateObject (BoomEffect, ThisTF.position, Quaternion.identity);
			}
			if (Attack != 0)
            {
                for (int i = 0; i < DataManager.CameraWithinZombieTFs.Length; i ++)
                {
                    TempTF = DataManager.CameraWithinZombieTFs[i];
                    if (TempTF != null)
                    {

                        if (Vector3.Distance(ThisTF.position, TempTF.position) <= AttackMaxDistance)
                        {                      
                            TempTF.GetComponent<Zombie>().ReceiveAttack(Attack);
                        }
                    }
				}
			}
			// Moves to the "Scene" layer and frees its slot, so it is no longer listed as in view.
			gameObject.layer = LayerMask.NameToLayer ("Scene");
			CameraWithinReduce ();
			if (DamageObj)
			{
				OriginalObj.SetActive (false);
				DamageObj.SetActive (true);
			} else
			{
				Destroy (gameObject);
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (LayerMask.LayerToName (other.gameObject.layer) == "MainCamera")
		{
			CameraWithinAdd ();
		} 
	}

	void OnTriggerExit (Collider other)
	{
		if (LayerMask.LayerToName (other.gameObject.layer) == "MainCamera")
		{
			CameraWithinReduce ();
		} 
	}

	public void CameraWithinAdd ()
	{
		int i;
		bool IsFind = false;
		// Takes the first empty slot. If none is free, it logs an error and CameraWithinIndex is
		// left unchanged.
		for (i = 0; i < DataManager.CameraWithinBreakableTFs.Length; i ++)
		{
			if (DataManager.CameraWithinBreakableTFs [i] == null)
			{
				DataManager.CameraWithinBreakableTFs [i] = ThisTF;
				IsFind = true;
				break;
			}
		}
		if (IsFind)
		{
			CameraWithinIndex = i;
		} else
		{
			Debug.LogError ("数组溢出");
		}
	}

	public void CameraWithinReduce ()
	{
		// Clears the slot only when this object holds one, then marks it as holding none.
		if (CameraWithinIndex >= 0)
		{
			DataManager.CameraWithinBreakableTFs [CameraWithinIndex] = null;
				
		}
		CameraWithinIndex = -1;
	}
}
