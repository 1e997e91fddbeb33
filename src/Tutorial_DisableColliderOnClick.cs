/*
 * Turns off this object's Collider when DisableCollider is called, so raycasts no longer hit it.
 */
using UnityEngine;

public class Tutorial_DisableColliderOnClick : MonoBehaviour {

    public void DisableCollider(){

        GetComponent<Collider>().enabled = false;

    }
}
