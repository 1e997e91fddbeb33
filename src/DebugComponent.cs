/*
 * Deactivates its object at startup unless this is a development build.
 */
using UnityEngine;
using WelteTix;

[RRAttribute.Dontsobfus]
public class DebugComponent : MonoBehaviour
{
    void Awake()
    {
        if(!Debug.isDebugBuild)
            NGUITools.SetActive(gameObject, false);
    }
}
