using UnityEngine;

public class ParticleUnscale : MonoBehaviour
{
    ParticleSystem ThisPS;
    // Use this for initialization
    void Awake()
    {
        ThisPS = GetComponent<ParticleSystem>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Advances the particles by unscaled time, so they keep playing while timeScale is 0.
        ThisPS.Simulate(DataManager.UnscaledDeltaTime, true, false);
    }
}
