using UnityEngine;

public class PoolableParticle : Poolable {

    void OnEnable(){

        GetComponent<ParticleSystem>().Play();

    }
	
	// Update is called once per frame
	void LateUpdate () {
	
        // Once no particles remain alive, the object is returned to the pool. OnEnable restarts
        // playback on reuse.
        if(!GetComponent<ParticleSystem>().IsAlive()){

            pooler.PoolMe(gameObject);

        }

	}
}
