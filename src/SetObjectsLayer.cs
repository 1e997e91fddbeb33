/*
 * Editor helper whose "Apply Layers" context menu entry sets each listed object's layer by name; a
 * name missing from the project's layers makes NameToLayer return -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SetObjectsLayer : MonoBehaviour 
{
    [Serializable]
    public class LayerObject
    {
        public GameObject gameObject;
        public string layer;
    }

    public List<LayerObject> objects = new List<LayerObject>();

	[ContextMenu("Apply Layers")]
    private void ApplyLayers()
    {
        Debug.Log("Applying Layers");

        foreach (LayerObject index in objects)
		{
			index.gameObject.layer = LayerMask.NameToLayer(index.layer);
		}
    }
}
