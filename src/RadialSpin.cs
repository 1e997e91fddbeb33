using UnityEngine;

/// <summary>
/// Tints the rays of a background radial object 
/// </summary>
public class RadialSpin : MonoBehaviour
{
	/// <summary>
	/// Applied once in Start to every UITexture underneath, including one on this object.
	/// </summary>
	public Color32 colour;

    private UITexture[] rays;

    void Awake()
	{
        rays = gameObject.GetComponentsInChildren<UITexture>();
    }

    void Start()
	{
        foreach (UITexture ray in rays)
        {
            ray.color = colour;
        }
    }

    void Update()
	{

    }
}
