/*
 * Sets the companion's IsArrive when an object on the "Player" layer enters this trigger and
 * clears it on exit; Protege's Idle/Move switching and ProtegePathfind's movement both depend on
 * this flag.
 */
using UnityEngine;

public class ProtegeVisualRange : MonoBehaviour
{

    public Protege ProtegeScript;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "Player")
        {
            ProtegeScript.IsArrive = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(LayerMask.LayerToName(other.gameObject.layer) == "Player")
        {
            ProtegeScript.IsArrive = false;
        }
    }
}
