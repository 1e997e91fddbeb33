using UnityEngine;
using System.Collections.Generic;
using System.Linq;


using WelteTix;

/// <summary>
/// Pre-allocates a number of game objects and reuses them.
/// </summary>
public class SimplePool : MonoBehaviour
{

    //the object to use
    public GameObject original;
    //the number of objects to pre-allocate
    public int preAlloc;
    //the parent that the allocated ones are parented to, do not use the same object isnce you could then just rename it.
    public GameObject parent;

    /// <summary>
    /// When set, every instance this pool makes has its Poolable.listener set to listener.
    /// </summary>
    public bool setListener;

    public MonoBehaviour listener;

    //list of available to use
    public List<GameObject> available = new List<GameObject>();
    public List<GameObject> currentActive = new List<GameObject>();

    private static UIRoot root;

    //true when parent is the holder shared by every pool without an assigned parent
    private bool sharedParent;

    /// <summary>
    /// Layer 8 is treated as the UI layer; CreateObjectAtMousePos refuses to work on any other
    /// layer.
    /// </summary>
    private int uiLayer = 8;
    
    // Use this for initialization
    void Start()
    {

        sharedParent = parent == null;

        //does a poorly minded name-find
        if (!GameObject.Find("_PoolHolder") && parent == null)
        {
            parent = new GameObject("_PoolHolder");

            parent.transform.position = Vector3.zero;
        }
        else if (parent == null)
        {
            parent = GameObject.Find("_PoolHolder");
        }

        //for each prallocate it
        for (int i = 0; i < preAlloc; i++)
        {
            //create the object and set it deactivated
            GameObject temp = NGUITools.AddChild(parent, original);

            temp.SetActive(false);

            available.Add(temp);

            if (setListener)
            {
                temp.GetComponent<Poolable>().listener = listener;
            }

        }
    }

    /// <summary>
    /// Every object made by the pool needs a Poolable component. Reused objects have their scale
    /// reset to one and Reset called; new objects get neither.
    /// </summary>
    public GameObject CreateObject(GameObject parent, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
    {
        //reuse the latest available one under the given parent
        if (available.Count > 0)
        {
            // Takes the object from the end of the list so removing it costs nothing extra.
            GameObject obj = available[available.Count - 1];

            obj.transform.parent = parent.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = position;
            obj.transform.localRotation = rotation;

            obj.GetComponent<Poolable>().SetPoolManager(this);
            obj.GetComponent<Poolable>().Reset();

            obj.SetActive(true);

            available.RemoveAt(available.Count - 1);
            currentActive.Add(obj);
            return obj;
        }

        //else create a new one under the given parent
        GameObject created = NGUITools.AddChild(parent, original);

        created.GetComponent<Poolable>().SetPoolManager(this);
        created.transform.localPosition = position;
        created.transform.localRotation = rotation;

        if (setListener)
        {
            created.GetComponent<Poolable>().listener = listener;
        }
        currentActive.Add(created);
        return created;
    }

    private static UIRoot Root
    {
        get
        {
            if (root == null)
                root = FindObjectOfType<UIRoot>();
            return root;
        }
    }

    public GameObject CreateObjectAtMousePos()
    {
        if (gameObject.layer != uiLayer)
        {
            DebugLog.Error("trying to spawn particle on the wrong layer", DebugType.UI);
            return null;
        }

        #region mousePositionGetter
        Vector3 mousePos = Input.mousePosition;


        // Moves the origin to the screen centre and then divides by screen width times the UIRoot
        // scale. For example, on a 1000 px wide screen with root scale 0.002, a click at x=750
        // becomes 250 × 0.5 = 125.
        mousePos.x -= Screen.width * 0.5f;
        mousePos.y -= Screen.height * 0.5f;

        float scale = (1f / (Screen.width * Root.transform.localScale.x));

        mousePos *= scale;
        #endregion

        return CreateObject(mousePos);
    }

    public GameObject CreateObjectWithOgRot(Vector3 position)
    {
        return CreateObject(position, original.transform.rotation);
    }

    public GameObject CreateObject(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation = default(UnityEngine.Quaternion), bool localPos = true)
    {
        GameObject obj = null;

        //check if there is7 any available
        if (available.Count > 0)
        {
            //if there is use the latest
            obj = available[available.Count - 1];

            obj.GetComponent<Poolable>().SetPoolManager(this);

            //set it active
            obj.SetActive(true);

            available.RemoveAt(available.Count - 1);
            currentActive.Add(obj);
        }
        else
        {
            //else create one and add it to the availables list
            obj = NGUITools.AddChild(parent, original);

            obj.GetComponent<Poolable>().SetPoolManager(this);
            if (setListener)
            {
                obj.GetComponent<Poolable>().listener = listener;
            }
            currentActive.Add(obj);
        }

        //set the position and rotation for it and return it
        //ok to allow for localspaec

        if (localPos)
            obj.transform.localPosition = position;
        else
            obj.transform.position = position;

        obj.transform.localRotation = rotation;
        return obj;
    }

    public void BroadcastToObjects(string method)
    {
        if (parent != null)
        {
            parent.BroadcastMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnDestroy()
    {
        if (parent && !sharedParent)
        {
            Destroy(parent);
        }
        else if (parent)
        {
            foreach (GameObject obj in available.Concat(currentActive))
            {
                if (obj != null && obj.transform.parent == parent.transform)
                    Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Objects are not checked against currentActive, so pooling the same object twice puts it into
    /// available twice.
    /// </summary>
    public void PoolMe(GameObject obj)
    {
        //sets the object no longer active and adds it back to the pool
        obj.SetActive(false);
        currentActive.Remove(obj);
        available.Add(obj);
    }

}
