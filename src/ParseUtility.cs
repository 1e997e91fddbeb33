/*
 * Exposes the inherited singleton field, typed as ParseUtility, and lets callers replace it.
 */
using UnityEngine;

public class ParseUtility : Singleton<ParseUtility>
{
    public static ParseUtility Instance
    {
        get
        {
            return (ParseUtility)mInstance;
        }
        set
        {
            mInstance = value;
        }
    }
}
