/*
 * Keeps the camera at a fixed offset from the player, swaps Material2 onto a Building-tagged
 * object between the camera and the player or protege, and eases the field of view toward a
 * target. Each Update moves the camera, then runs the player check, then the protege check, then
 * advances any field-of-view change started by SetFieldOfView. The two checks share
 * LastPlayerHitTF and LastProtegeHitTF. This way, a building that blocks both is set back to
 * Material1 only when neither check still holds it.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    private Camera ThisCamera;
    private Transform ThisTF;
    private Vector3 tempV3;

    public Material Material1;
    public Material Material2;

    private int TheLayerMask;

    private bool IsSetFieldOfView = false;
    private float LastFieldOfView, ToFieldOfView;
    private float DurationFieldOfView;
    private float TempFieldOfViewTime;

    private Transform HitTF;

    private Transform LastPlayerHitTF;
    private Transform LastProtegeHitTF;

    void Awake()
    {
        this.ThisCamera = this.camera;
        this.ThisTF = this.transform;
        
        // Raycasts hit only the layer named Scene. The mask is a single bit shifted to that
        // layer's index.
        this.TheLayerMask = 1 << LayerMask.NameToLayer("Scene");
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if (Player.ThisTF)//玩家生成之后
        {
            tempV3 = Player.ThisTF.position;
            // The camera sits 10 above and 9 behind the player on z, and its rotation is left
            // unchanged.
            tempV3.y += 10;
            tempV3.z -= 9;
            this.ThisTF.position = tempV3;
            
            this.PlayerTransparentBuilding();
            this.ProtegeTransparentBuilding();

            // The change stops advancing while the game is paused. For example, going from 60 to
            // 40 over 0.5 gives 50 at 0.25 elapsed. Once 0.5 is reached, the field of view is set
            // to 40 and the change ends.
            if (!DataManager.IsGamePause && this.IsSetFieldOfView)
            {
                if (this.TempFieldOfViewTime < this.DurationFieldOfView)
                {
                    this.ThisCamera.fieldOfView = Mathf.Lerp(this.LastFieldOfView, this.ToFieldOfView, this.TempFieldOfViewTime / this.DurationFieldOfView);
                    this.TempFieldOfViewTime += DataManager.UnscaledDeltaTime;
                }
                else
                {
                    this.ThisCamera.fieldOfView = this.ToFieldOfView;
                    this.IsSetFieldOfView = false;
                }
            }
        }
	}

    /// <summary>
    /// Starts from the current field of view and replaces any change already in progress. With a
    /// duration of zero or less, the next unpaused update sets the target directly and never
    /// divides by the duration.
    /// </summary>
    public void SetFieldOfView(float toFieldOfView, float duration)
    {
        this.IsSetFieldOfView = true;
        this.LastFieldOfView = this.ThisCamera.fieldOfView;
        this.ToFieldOfView = toFieldOfView;
        this.DurationFieldOfView = duration;
        this.TempFieldOfViewTime = 0;
    }

    public void PlayerTransparentBuilding()
    {
        // Casts from the camera toward the player for up to 50 units, against the Scene layer
        // only.
        RaycastHit[] tempRaycastHits = Physics.RaycastAll(this.ThisTF.position, Player.ThisTF.position - this.ThisTF.position, 50f, this.TheLayerMask);
        for (int i = 0; i < tempRaycastHits.Length; i++)
        {
            this.HitTF = tempRaycastHits[i].transform;
            // Only the first Building-tagged hit in the returned array is handled, and the method
            // returns after it.
            if (this.HitTF.tag == "Building")
            {
                // If the same building is still in the way, nothing changes.
                if (this.HitTF == this.LastPlayerHitTF)
                {
                    return;
                }
                this.ChangeMaterial(this.HitTF, this.Material2);
                // The previous building is reset to Material1 unless the protege check still holds
                // it.
                if (this.LastPlayerHitTF != null && this.LastPlayerHitTF != this.LastProtegeHitTF)
                {
                    this.ChangeMaterial(this.LastPlayerHitTF, this.Material1);
                }
                this.LastPlayerHitTF = this.HitTF;
                return;
            }
        }
        // When no building is hit, the last one is reset unless the protege check holds it, and
        // then it is forgotten.
        if (this.LastPlayerHitTF != null && this.LastPlayerHitTF != this.LastProtegeHitTF)
        {
            this.ChangeMaterial(this.LastPlayerHitTF, this.Material1);
        }
        this.LastPlayerHitTF = null;
    }

    /// <summary>
    /// Only runs in levels with a protege; otherwise LastProtegeHitTF stays null and never blocks the
    /// player's restore.
    /// </summary>
    public void ProtegeTransparentBuilding()
    {
        if (Protege.ThisTF != null)
        {
            RaycastHit[] tempRaycastHits = Physics.RaycastAll(this.ThisTF.position, Protege.ThisTF.position - this.ThisTF.position, 50f, this.TheLayerMask);
            for (int i = 0; i < tempRaycastHits.Length; i++)
            {
                this.HitTF = tempRaycastHits[i].transform;
                if (this.HitTF.tag == "Building")
                {
                    if (this.HitTF == this.LastProtegeHitTF)
                    {
                        return;
                    }
                    this.ChangeMaterial(this.HitTF, this.Material2);
                    if (this.LastProtegeHitTF != null && this.LastProtegeHitTF != this.LastPlayerHitTF)
                    {
                        this.ChangeMaterial(this.LastProtegeHitTF, this.Material1);
                    }
                    this.LastProtegeHitTF = this.HitTF;
                    return;
                }
            }
            if (this.LastProtegeHitTF != null && this.LastProtegeHitTF != this.LastPlayerHitTF)
            {
                this.ChangeMaterial(this.LastProtegeHitTF, this.Material1);
            }
            this.LastProtegeHitTF = null;
        }
    }

    /// <summary>
    /// Uses the hit object's own renderer, or its parent's renderer when it has none, so a collider
    /// on a child still changes the visible mesh.
    /// </summary>
    private void ChangeMaterial(Transform theTF, Material theMaterial)
    {
        if (theTF.renderer)
        {
            theTF.renderer.material = theMaterial;
        }
        else
        {
            theTF.parent.renderer.material = theMaterial;
        }
    }
}
