/*
 * Gives this object's renderer its own copy of the shared material, with the render queue set to
 * renderQueue. The copy is made once in Start and again on each enable when setOnEnable is set.
 */
using UnityEngine;

/// <summary>
/// Sets the appropriate render queue
/// </summary>
public class SetRenderQueue : MonoBehaviour
{
    Material mMat;
    public bool setOnEnable = false;

    /// <summary>
    /// 4000 is Unity's Overlay queue, which draws after the geometry and transparent queues.
    /// </summary>
    public int renderQueue = 4000;

    void Start()
    {
        SetRenderQueueValue(renderQueue);
    }

    private void OnEnable()
    {
        if (setOnEnable)
        {
            SetRenderQueueValue(renderQueue);
        }
    }
    public void SetRenderQueueValue(int renderQueue)
    {
        this.renderQueue = renderQueue;

        //Check for a renderer
        Renderer render  = GetComponent<Renderer>();

        //Check for a particle system
        if (render == null)
        {
            ParticleSystem particleSystem = GetComponent<ParticleSystem>();

            if (particleSystem != null)
            {
                render = particleSystem.GetComponent<Renderer>();
            }
            else
            {
                //Else just take the first one
                render = gameObject.GetComponent<Renderer>();
            }
        }

        if (render != null && render.sharedMaterial != null)
        {
                // Each call destroys the previous copy before making a new one, so repeated calls
                // leave only one instance alive; OnDestroy frees the last one.
                if (mMat != null)
                {
                    Destroy(mMat);
                }
                mMat = new Material(render.sharedMaterial);
                mMat.renderQueue = renderQueue;
                render.material = mMat;
        }
    }

    void OnDestroy()
    {
        if (mMat != null)
        {
            Destroy(mMat);
        }
    }
}
