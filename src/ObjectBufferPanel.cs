using UnityEngine;

public class ObjectBufferPanel : MonoBehaviour
{
    /// <summary>
    /// Last instance to wake becomes the shared reference.
    /// </summary>
    public static ObjectBufferPanel Self;

    //血条和数字 //Bar and numbers
    public GameObject ZombieHpObj;
    //掉落物品 //Dropped items
    public GameObject PropPositionObj;

    void Awake()
    {
        Self = this;
    }
}
