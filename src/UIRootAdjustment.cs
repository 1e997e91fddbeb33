/*
 * In portrait, sets the sibling UIRoot's manual height from targetWidth every frame, even in the
 * editor; landscape leaves it untouched.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
[ExecuteInEditMode]
public class UIRootAdjustment : MonoBehaviour
{
    private UIRoot mRoot;

    public int targetWidth = 1536;

    void Awake()
    {
        mRoot = GetComponent<UIRoot>();
    }

    private void Update()
    {
        if (Screen.width > Screen.height)
        {
            // landscape mode, don't do anything
            return;
        }

        // The default 1536 gives 3328.
        mRoot.manualHeight = Mathf.RoundToInt(targetWidth * 2.1666667f);
    }
}
