/*
 * When enabled, places a wall at a fixed local x chosen from the screen's width-to-height ratio.
 * The x is negated for a left wall, and y and z are kept.
 */
using UnityEngine;

public class WallColliderToScreenEdge : MonoBehaviour 
{
    [SerializeField] private Collider wallCollider;
    /// <summary>
    /// Width divided by height, so portrait screens give values below 1 and any landscape screen
    /// falls in the last band.
    /// </summary>
    float aspectRatio;
    public bool isLeftWall = false;
    /// <summary>
    /// Sizes of local x for each ratio band; isLeftWall supplies the sign.
    /// </summary>
    public float iPhoneXXPos = 0.76f;
    public float tenBySixteenXPos = 0.82f;
    public float nineBySixteenXPos = 0.8f;
    public float twoByThreeXPos = 0.84f;
    public float threeByFourXPos = 0.87f;

    /// <summary>
    /// Runs only on enable, so a later resolution or orientation change takes effect only after the
    /// object is enabled again.
    /// </summary>
    void OnEnable()
    {
        aspectRatio = (float)Screen.width / (float)Screen.height;
        // The bands are below 0.5, 0.5 to 0.55, 0.55 to 0.6, 0.6 to 0.7, and 0.7 and up, each
        // including its lower bound. For example, 1080 by 1920 gives 0.5625, which is the third
        // band, so a right wall goes to x 0.8 and a left wall to x -0.8.
        if (aspectRatio < 0.5)
        {
            if (isLeftWall)
            {
                transform.localPosition = new Vector3(-iPhoneXXPos, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(iPhoneXXPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
        else if (aspectRatio >= 0.5 && aspectRatio < 0.55)
        {
            if (isLeftWall)
            {
                transform.localPosition = new Vector3(-tenBySixteenXPos, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(tenBySixteenXPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
        else if (aspectRatio >= 0.55 && aspectRatio < 0.6)
        {
            if (isLeftWall)
            {
                transform.localPosition = new Vector3(-nineBySixteenXPos, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(nineBySixteenXPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
        else if (aspectRatio >= 0.6 && aspectRatio < 0.7)
        {
            if (isLeftWall)
            {
                transform.localPosition = new Vector3(-twoByThreeXPos, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(twoByThreeXPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
        else if (aspectRatio >= 0.7)
        {
            if (isLeftWall)
            {
                transform.localPosition = new Vector3(-threeByFourXPos, transform.localPosition.y, transform.localPosition.z);
            }
            else
            {
                transform.localPosition = new Vector3(threeByFourXPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
    }
}
