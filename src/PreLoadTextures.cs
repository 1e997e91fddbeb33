/*
 * Coroutine that warms up textures one per frame through LoadTextureUtility, and exposes Progress
 * and flags that callers can poll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelteTix;

public class PreLoadTextures : MonoBehaviour {

	int loaded;
	int NumTextures { get { return textures.Count; } }
	public float Progress { get { return (float)loaded / NumTextures; } }
	public bool FinishedLoading = false;
	public bool StartedLoad = false;
	
	public List<Texture> textures = new List<Texture>();

	// Use this for initialization
	void Start () {
	
	}
	
	public IEnumerator Load(){
		StartedLoad = true;
		foreach(Texture t in textures){
			if(t!=null){
				DebugLog.Info("Pre loading texture: "+t.name, DebugType.System);
	            LoadTextureUtility.Instance.GetBestTexture(t, true);
			}
			
			// Null entries are counted too, so loaded ends equal to the list count.
			++loaded;
	        yield return null;
		}
		FinishedLoading = true;
	}
}
