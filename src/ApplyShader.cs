/*
 * At start, reassigns each shared material's shader to the one Shader.Find returns for the same
 * shader name.
 */
using UnityEngine;

public class ApplyShader : MonoBehaviour
{
    private Material[] thisMaterial;
    private string[] shaders;

    // Use this for initialization
    void Start()
    {
        // Shared materials are changed directly, so every renderer using these materials sees the
        // reassignment.
        thisMaterial = GetComponent<Renderer>().sharedMaterials;
        shaders = new string[thisMaterial.Length];
        for (int i = 0; i < thisMaterial.Length; i++)
        {
            shaders[i] = thisMaterial[i].shader.name;
        }

        for (int i = 0; i < thisMaterial.Length; i++)
        {
            thisMaterial[i].shader = Shader.Find(shaders[i]);
        }
    }
}
