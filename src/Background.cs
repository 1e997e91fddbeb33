/*
 * Saves the model root's local height as the ground height and, at start, pushes this background's
 * parallax limits to ParralaxCameraEffect.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public float maxHorizontalParralax = 12.0f;
    public float maxVerticalParralax = 12.0f;
    public AudioClip ambientTrack;

    public Transform modelRootTransform;
    private float groundHeight;

    /// <summary>
    /// Reads 0 until Start has run.
    /// </summary>
    public float GroundHeight
    {
        get { return groundHeight; }
    }

	// Use this for initialization
	void Start ()
    {
        groundHeight = modelRootTransform.localPosition.y;

        ParralaxCameraEffect.SetMaxHorizontal(maxHorizontalParralax);
        ParralaxCameraEffect.SetMaxVertical(maxVerticalParralax);
	}
}
