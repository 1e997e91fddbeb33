/*
 * Scrolls two texture layers by writing wrapped UV offsets into the material's _Offsets vector
 * each physics step.
 */
using UnityEngine;

public class AnimateGodRay : MonoBehaviour {

	Material _Mat;
	
	public Vector2 Layer1Speed = new Vector2( 0.01f, 0.015f );
	public Vector2 Layer2Speed = new Vector2( 0.01f, 0.015f );
	
	Vector4 _UVs = new Vector2(0,0);
	
	void Awake() 
	{
		_Mat = GetComponent<Renderer>().material;
	}
	
	void FixedUpdate () 
	{
		// Repeat keeps each offset in [0,1); e.g. speed 0.01 at fixedTime 150 gives 1.5, stored as
		// 0.5.
		_UVs.x = Mathf.Repeat( Layer1Speed.x * Time.fixedTime, 1.0f );	
		_UVs.y = Mathf.Repeat( Layer1Speed.y * Time.fixedTime, 1.0f );	
		
		_UVs.z = Mathf.Repeat( Layer2Speed.x * Time.fixedTime, 1.0f );	
		_UVs.w = Mathf.Repeat( Layer2Speed.y * Time.fixedTime, 1.0f );	
		
		_Mat.SetVector( "_Offsets" , _UVs );
	}
}
