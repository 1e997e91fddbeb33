/*
 * Keeps its object active only on a debug device or in a development build.
 */
using UnityEngine;
using WelteTix;

[RRAttribute.Dontsobfus]
public class DebugDeviceEnabled : MonoBehaviour
{
    void Awake()
    {
        if(!SystemModule.Instance.IsDebugDevice && !Debug.isDebugBuild)
            NGUITools.SetActive(gameObject, false);
    }
}
