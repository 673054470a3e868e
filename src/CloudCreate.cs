/*
 * Spawns a random cloud copy under a UI parent at a fixed interval, placed at the left edge with a
 * random height and size. CloudMove then moves and removes each cloud.
 */
using UnityEngine;

public class CloudCreate : MonoBehaviour {

    public RectTransform[] CloudsRTF;
    public RectTransform CloudParentRTF;
	
    public float CreateCD;//间隔时间
    private float TempCreateCD;

    private float RandomScale;
    private RectTransform CloudRTF;

    // Use this for initialization
    void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        // TempCreateCD starts at zero, so the first cloud appears on the first frame.
        this.TempCreateCD -= DataManager.UnscaledDeltaTime;
        if (this.TempCreateCD <= 0)
        {
            this.TempCreateCD = this.CreateCD;

            // Only the first two entries of CloudsRTF are ever picked, because the int range
            // excludes 2.
            this.CloudRTF = (RectTransform)Instantiate(this.CloudsRTF[Random.Range(0, 2)]);
            this.CloudRTF.SetParent(this.CloudParentRTF, false);
            // x is -1500, and y is an int in [-450, 480).
            this.CloudRTF.localPosition = new Vector3(-1500, Random.Range(-450, 480));
            // The same scale, drawn in [0.8, 1.5], is used on x and y.
            this.RandomScale = Random.Range(0.8f, 1.5f);
            this.CloudRTF.localScale = new Vector3(this.RandomScale, this.RandomScale, 1);
        }
	}
}
