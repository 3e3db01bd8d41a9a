/*
 * Fades a sprite or mesh by its distance from the main camera: it is fully opaque closer than
 * beginFadeDistance, invisible beyond cutoffDistance, and linear in between. Start computes the
 * alpha once, and static objects stop there, while the others recompute it every frame. Distances
 * are compared squared, and a square root is taken only inside the fade band.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceFader : MonoBehaviour {

    public float cutoffDistance;
    public float beginFadeDistance;
    public bool isStatic;

    /// <summary>
    /// Shown in the inspector as the last squared distance acted on; SetAlpha compares against it
    /// to skip small changes.
    /// </summary>
    [ReadOnly]
    public float distanceToCameraSquared;
    [ReadOnly]
    public float alpha;

    [ReadOnly]
    public float cutoffDistanceSquared;

    [ReadOnly]
    public float beginFadeDistanceSquared;

    // Use this for initialization
    void Start () {
        // Starting opaque means an object already within beginFadeDistance needs no renderer write
        // on the first call.
        alpha = 1.0f;

        cutoffDistanceSquared = cutoffDistance * cutoffDistance;
        beginFadeDistanceSquared = beginFadeDistance * beginFadeDistance;

        SetAlpha();
    }
	
	// Update is called once per frame
	void Update () {
        if (isStatic)
        {
            return;
        }

        SetAlpha();
	    
	}

    private void SetAlpha()
    {
        float sqrDistanceToCamera = (Camera.main.transform.position - transform.position).sqrMagnitude;
        // Recomputes only when the squared distance has moved by more than 0.1 since the last
        // recompute.
        if (Mathf.Abs(sqrDistanceToCamera - distanceToCameraSquared) > 0.1f)
        {
            distanceToCameraSquared = sqrDistanceToCamera;
            if (distanceToCameraSquared > cutoffDistance * cutoffDistance)
            {
                //Totally obscure!
                if (alpha > 0)
                {

                    alpha = 0;
                    // A sprite renderer takes priority, and a mesh renderer is used only when no
                    // sprite renderer is present; with neither, only the alpha field changes.
                    SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.color = spriteRenderer.color.SetA(alpha);
                    }
                    else
                    {
                        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
                        if (meshRenderer != null)
                        {
                            // Reading material gives this renderer its own material instance in
                            // Unity, so fading one object leaves others sharing the asset
                            // untouched.
                            meshRenderer.material.color = meshRenderer.material.color.SetA(alpha);
                        }
                    }
                }
            }
            else if (distanceToCameraSquared < beginFadeDistance * beginFadeDistance)
            {
                //Totally visible!
                if (alpha < 1)
                {
                    alpha = 1;
                    SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.color = spriteRenderer.color.SetA(alpha);
                    }
                    else
                    {
                        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
                        if (meshRenderer != null)
                        {
                            meshRenderer.material.color = meshRenderer.material.color.SetA(alpha);
                        }
                    }
                }
            }
            else
            {
                //Gradually apply to alpha.
                float diff = cutoffDistance - beginFadeDistance;
                // Example: with begin 10 and cutoff 20, a camera 15 away gives (15 - 10) / 10 =
                // 0.5, inverted to alpha 0.5; at 12 away it gives 0.8.
                float alphaLevel = (Mathf.Sqrt(distanceToCameraSquared) - beginFadeDistance) / diff;
                alphaLevel = 1.0f - alphaLevel;

                // Skips the renderer write when alpha would change by 0.01 or less.
                if (Mathf.Abs(alpha - alphaLevel) > 0.01f)
                {
                    alpha = alphaLevel;
                    SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.color = spriteRenderer.color.SetA(alpha);
                    }
                    else
                    {
                        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
                        if (meshRenderer != null)
                        {
                            meshRenderer.material.color = meshRenderer.material.color.SetA(alpha);
                        }
                    }
                }
            }
        }
    }
}
