using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	
	#region Unity
	// Use this for initialization
	void Start () {
		// DontDestroyOnLoad only works on root objects, so a child is kept only if some parent has
		// this component.
		if (transform.parent != null)
        {
            if (transform.parent.GetComponentInParent<DontDestroyOnLoad>() == false)
            {
                Debug.LogWarning("DontDestroyOnLoad: used on non-root gameObject: " + name + ", could be destroyed!");
            }
        }
		else
			DontDestroyOnLoad(transform.gameObject);  
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion
	
}
