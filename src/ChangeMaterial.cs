/*
 * Swaps the material of this object's renderer for newMaterial when asked.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour
{
    public Material newMaterial;

    public void ApllyNewMaterail()
    {
        var objectRenderer = GetComponent<Renderer>();
        if (objectRenderer != null)
        {
            objectRenderer.material = newMaterial;
        }
    }
}
