/*
 * Acts as a zombie's sight trigger: when a collider on the Player or Protege layer enters, it sets
 * the Zombie's TargetTF and usually switches this trigger object off.
 */
using UnityEngine;

public class ZombieVisualRange : MonoBehaviour {
    public Zombie ZombieScript;

    void Start()
    {
    }
    void Update()
    {

    }


    void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Player")
        {
            // The player becomes the target only if the zombie is not attacking and has no target
            // yet.
            if (!ZombieScript.IsAttact && ZombieScript.TargetTF == null)
            {
                ZombieScript.TargetTF = Player.ThisTF;

                // In Protect chapters the trigger stays active, so a later Protege entry can still
                // retarget the zombie.
                if (DataManager.CurChapterTargetType != ChapterTargetTypeEnum.Protect)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
        else if (LayerMask.LayerToName(other.gameObject.layer) == "Protege")
        {
            // Unless attacking, seeing the protected character overrides any current target, including the player.
            if (!ZombieScript.IsAttact && ZombieScript.TargetTF != Protege.ThisTF)
            {
                ZombieScript.TargetTF = Protege.ThisTF;

                this.gameObject.SetActive(false);
            }
        }
    }
}
