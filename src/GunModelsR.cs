using UnityEngine;

public class GunModelsR : MonoBehaviour
{
    private Transform ThisTF;
    private Vector3 TempV3;
    // Use this for initialization
    void Awake()
    {
        ThisTF = transform;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Follows the player's rotation each frame, offset by -71° on x and +90° on z.
        TempV3 = Player.ThisTF.rotation.eulerAngles;
        ThisTF.rotation = Quaternion.Euler(TempV3.x - 71f, TempV3.y, TempV3.z + 90);
    }
}
