/*
 * Pools GameObjects so they can be reused instead of being created and destroyed. Each BufferClass
 * pre-instantiates a set number of inactive copies of one prefab under a parent object.
 * ObjectBuffer's Awake builds one Hashtable per buffer type that maps each prefab to its buffer
 * index. InstantiateObject looks up the prefab, takes a free copy, positions it and activates it.
 * DestroyBufferObject deactivates a pooled copy or destroys an overflow copy. Awake must run
 * before any InstantiateObject call, since it sets Self and Hashs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BufferTypeClass
{
    public BufferClass[] Buffers;
}

[System.Serializable]
public class BufferClass
{
    public GameObject prefab;
    public int BufferSize;
    GameObject[] Objs;
    /// <summary>
    /// Slot where the next search starts; it advances round-robin so recently handed-out copies are
    /// tried last.
    /// </summary>
    int Index;
    [HideInInspector]
    public GameObject Obj;
    [HideInInspector]
    public GameObject ObjParent;

    /// <summary>
    /// Must run before GetGameObject or SetAllHide, since it creates Objs and ObjParent.
    /// </summary>
    public void Init()
    {
        Objs = new GameObject[BufferSize];
        ObjParent = new GameObject(prefab.name);
        ObjParent.tag = prefab.tag;
        // A parent tagged UI gets a RectTransform so it can sit under the UI panel in
        // ObjectBuffer.Awake.
        if(ObjParent.tag == "UI")
        {
            ObjParent.AddComponent<RectTransform>();
        }
        for (int i = 0; i < BufferSize; i++)
        {
            Objs[i] = (GameObject)Object.Instantiate(prefab);
            Objs[i].transform.SetParent(ObjParent.transform, false);
            Objs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Scans at most BufferSize slots from Index and stops at the first inactive copy. For example,
    /// with 4 slots, Index 2, slots 2 and 3 active and slot 0 inactive, it checks 2, 3, then 0,
    /// returns slot 0 and leaves Index at 1. The returned copy is still inactive; the caller
    /// activates it.
    /// </summary>
    public GameObject GetGameObject()
    {
        for (int i = 0; i < BufferSize; i++)
        {
            Obj = Objs[Index];
            if(!Obj.activeSelf)
            {
                break;
            }
            Index=(Index + 1) % BufferSize;
        }
        // Every pooled copy is in use, so an extra copy is made. Its name marks it for
        // DestroyBufferObject to destroy rather than hide, and it is never added to Objs.
        if(Obj.activeSelf)
        {
            Obj =(GameObject) Object.Instantiate(prefab);
            Obj.SetActive(false);
            Obj.name = "CanDestroy";
            Obj.transform.SetParent(ObjParent.transform, false);
            return Obj;
        }
        Index = (Index + 1) % BufferSize;
        return Obj;
    }

    /// <summary>
    /// Hides pooled copies and destroys overflow copies that are children of this buffer's parent.
    /// </summary>
    public void SetAllHide()
    {
        Transform tempTF = ObjParent.transform;
        for (int i = 0; i < tempTF.childCount; i++)
        {
            ObjectBuffer.DestroyBufferObject(tempTF.GetChild(i).gameObject);
        }
    }

}

public class ObjectBuffer : MonoBehaviour
{
    public static ObjectBuffer Self;
    public BufferTypeClass[] BufferTypes;
    Transform ObjectBufferPanelTF;
    static Hashtable[] Hashs;  //HashTable会自动转换成([key,index])的形式, 查找方便
    static Transform ThisTransform;


    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Self = this;
        ThisTransform = transform;
        // A scene object named ObjectBufferPanel must exist when this wakes, or the transform
        // access fails.
        ObjectBufferPanelTF = GameObject.Find("ObjectBufferPanel").transform;

        Hashs = new Hashtable[BufferTypes.Length];      //创建hashT[new Hashtable这样创建是错误的]
        for (int j = 0; j < Hashs.Length; j++)
        {
            Hashs[j] = new Hashtable();       //初始化(这才是正确的方式)
        }

        for (int i = 0; i < BufferTypes.Length; i++)      //处理[obj 和index的关系]
        {
            for (int j = 0; j < BufferTypes[i].Buffers.Length; j++)
            {
                // Init has to come before the tag check, because it is what creates ObjParent.
                BufferTypes[i].Buffers[j].Init();
                if(BufferTypes[i].Buffers[j].ObjParent.tag == "UI")
                {
                    BufferTypes[i].Buffers[j].ObjParent.transform.SetParent(ObjectBufferPanelTF, false);
                }
                else
                {
                    BufferTypes[i].Buffers[j].ObjParent.transform.parent = ThisTransform;
                }
                // Adding the same prefab twice within one type makes Hashtable.Add throw. When a
                // prefab appears in more than one type, InstantiateObject uses the first type that
                // contains it.
                Hashs[i].Add(BufferTypes[i].Buffers[j].prefab, j);        //[obj 和index的关系]变换成键值对的形式,hashT[key,index]
            }
        }
    }

    public static GameObject InstantiateObject(GameObject prefab, Vector3 pos, Quaternion mRotation)
    {
        GameObject tempObj = null;

        for (int i = 0; i < Hashs.Length; i++)
        {
            if (Hashs[i].ContainsKey(prefab))        //hashT[key](查看hash.key是否包含prefab)
            {
                tempObj = Self.BufferTypes[i].Buffers[(int)Hashs[i][prefab]].GetGameObject();   //返回对象的实体[查找[obj 和index的关系]]
                if (tempObj.tag == "UI")
                {
                    // Converts the world position to screen space with the main camera, then back
                    // into the UI camera's world space, so a UI copy appears over the world point.
                    Vector3 tempV3 = Camera.main.WorldToScreenPoint(pos);
                    tempV3 = UIManager.Self.UICamera.ScreenToWorldPoint(tempV3);
                    tempV3.z = 1;
                    tempObj.GetComponent<RectTransform>().position = tempV3;
                }
                else
                {
                    tempObj.transform.position = pos;
                }
                // Rotation is applied before activation, so the copy's first active frame already
                // has its pose.
                tempObj.transform.rotation = mRotation;
                tempObj.SetActive(true);
                return tempObj;
            }
        }
        // Reached when no type knows the prefab; the method then returns null.
        print(prefab + " is null");
        return tempObj;

    }

    /// <summary>
    /// Must be started as a coroutine; the name is checked before the wait, and the chosen action
    /// runs after delayTime seconds.
    /// </summary>
    public static IEnumerator DestroyBufferObject(GameObject obj, float delayTime)
    {
        if(obj.name == "CanDestroy")
        {
            yield return new WaitForSeconds(delayTime);
            Destroy(obj);
        }
        else
        {
            yield return new WaitForSeconds(delayTime);
            obj.SetActive(false);
        }
    }

    public static void DestroyBufferObject(GameObject obj)
    {
        if (obj.name == "CanDestroy")
        {
            Destroy(obj);
        }
        else
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Returns every buffer to its idle state by hiding pooled copies and destroying overflow ones.
    /// </summary>
    public void SetInitialise()
    {
        for (int i = 0; i < BufferTypes.Length; i++)
        {
            for (int j = 0; j < BufferTypes[i].Buffers.Length; j++)
            {
                BufferTypes[i].Buffers[j].SetAllHide();
            }
        }
    }
}
