/*
 * Replaces each reference UI atlas at runtime with a new copy whose texture fits the chosen
 * quality. SetRefAtlases is a coroutine over referenceAtlases: for each entry it picks the HD or
 * SD DynamicAtlas and waits on GetAtlas. GetAtlas adds a child UIAtlas, imports its texture into a
 * new material through ImportTexture, and sets that child as the reference atlas's replacement.
 * Clear first calls DestroyChildren on this object's transform, which is where those children
 * live. LoadProgress, IsLoading and FinishedLoading let callers poll between frames.
 */
using System;
using UnityEngine;
using WelteTix;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class AtlasData
{
	public UIAtlas refAtlas = null;
	public DynamicAtlas dynamicAtlasHD = null;
	public DynamicAtlas dynamicAtlasSD = null;
}


public class AtlasManager : MonoBehaviour 
{
	/// <summary>
	/// setting a reference atlas will instantiate a copy of the atlas at runtime replacing the original one
	/// </summary>
	public List<AtlasData> referenceAtlases = null;

	private bool finishedLoading = false;
	private bool isLoading = false;
	
	[SerializeField]
	private AppQualitySettings.Quality currentQuality = AppQualitySettings.Quality.Auto;

	/// <summary>
	/// Counts entries visited, null ones included, and drives LoadProgress.
	/// </summary>
	private int LoadedAtlases = 0;
		
	private Shader atlasShaderPreMult = null;
	private Shader atlasShaderTransCol = null;

	void Awake()
	{
	}

	/// <summary>
	/// Fraction of entries visited so far; with 3 entries and 2 done it is 2/3, about 0.67.
	/// </summary>
	public float LoadProgress { get { return ((float)LoadedAtlases) / ((float)referenceAtlases.Count); } } 
	public bool FinishedLoading { get { return finishedLoading; } }
	public bool IsLoading { get { return isLoading; } }
	
	/// <summary>
	/// Replace atlases by setting them with correct quality and if said atlas was missing one quality fallback to second one
	/// </summary>
	/// <param name="quality">the quality to load; Auto picks the quality for the device</param>
	/// <param name="forceCreate">when true will force the copying of atlases</param>
	public IEnumerator SetRefAtlases(AppQualitySettings.Quality quality,bool forceCreate = false)
	{
		isLoading = true;
		// Auto is swapped for AppQualitySettings.Auto, so the HD test below compares a concrete
		// quality.
		quality = ( quality == AppQualitySettings.Quality.Auto ) ? AppQualitySettings.Auto : quality;
		Clear();
		
		var debugStopWatch =  new DebugTimer();
		foreach (var atlasData in referenceAtlases)
		{
			if(atlasData!= null)
			{

				// HD is used only when it was requested and an HD atlas exists; otherwise any SD
				// atlas is used, whatever quality was asked for.
				if( quality == AppQualitySettings.Quality.HD && atlasData.dynamicAtlasHD != null)
				{
					// An existing replacement is kept unless forceCreate is set, so a repeat call
					// does not rebuild atlases that are already loaded.
					if(atlasData.refAtlas.replacement == null || forceCreate)
					{
						yield return StartCoroutine(GetAtlas(gameObject, atlasData.dynamicAtlasHD, atlasData.refAtlas));
					}
				}
				else if( atlasData.dynamicAtlasSD != null )
				{
					if(atlasData.refAtlas.replacement == null || forceCreate)
					{
						yield return StartCoroutine(GetAtlas(gameObject, atlasData.dynamicAtlasSD, atlasData.refAtlas));

						// Reaching this branch with HD requested means the HD atlas was missing.
						if( quality == AppQualitySettings.Quality.HD )
						{
							Debug.LogWarning("HD atlas unavailable, falling back on SD quality atlas");
						}
					}
				}
				else
				{
					Debug.LogError( "No atlas found, " +  gameObject.name );
				}

				debugStopWatch.Trace("Loading Atlas "+atlasData.refAtlas.transform.name);
			}
			
			LoadedAtlases++;
			// Yields one frame per entry so progress can show between atlases.
			yield return null;
		}
		
		// finishedLoading becomes true only after unused assets have been unloaded.
		var asyncOp = Resources.UnloadUnusedAssets();
		while(!asyncOp.isDone) yield return null;
		
		finishedLoading = true;
		isLoading = false;
	}
	
	void Clear()
	{
		gameObject.transform.DestroyChildren();
	}
	
	void Update()
	{		
	}
	
	public IEnumerator GetAtlas(GameObject parent, DynamicAtlas atlasData, UIAtlas atlas)
	{
		// The new atlas is parented under this manager, where Clear will find it on the next load.
		var goAtlas = NGUITools.AddChild(parent);
		var replacement = goAtlas.AddComponent<UIAtlas>();

		// The shader is chosen by the atlas's alpha mode, and each shader is looked up by name
		// only once.
		var shader = atlasData.premultipliedAlpha ? AtlasShaderPreMult : AtlasShaderTransCol;

		var mat = new Material(shader);
		// Waits until the import has put the texture on mat; the time stamp decides whether a
		// cached copy can be reused.
		yield return StartCoroutine(ImportTexture.Instance.Import(atlasData.atlasName, atlasData.CreateTimeStamp, mat));
		
		replacement.spriteMaterial = mat;
		replacement.spriteList = atlasData.spriteList;
		replacement.pixelSize = atlasData.pixelSize;
		goAtlas.name = atlasData.atlasName;
		
		// Pointing the reference atlas at the copy makes anything drawn with refAtlas use the
		// loaded texture.
		atlas.replacement = replacement;
	}

	/// <summary>
	/// Lazy lookup: the first get finds the shader by name and stores it, and later gets return the
	/// stored one.
	/// </summary>
	private Shader AtlasShaderPreMult
	{
		get { return atlasShaderPreMult == null ? atlasShaderPreMult = Shader.Find("Unlit/Premultiplied Colored"): atlasShaderPreMult; }
	}
	
	private Shader AtlasShaderTransCol
	{
		get { return atlasShaderTransCol == null ? atlasShaderTransCol = Shader.Find("Unlit/Transparent Colored"): atlasShaderTransCol; }
	}
}
