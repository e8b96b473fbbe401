/*
 * In edit mode only, keeps the shared atlas material on the renderer, points the base texture at
 * the TutorialAtlas entry named by tx.ToString(), then runs the base update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyMeshTexture : TPMeshTexture 
{
    public MyTextures tx;
    protected override void Update()
    {
        if (!Application.isPlaying)
        {
            if (GetComponent<Renderer>().sharedMaterial != MyAtlasController.atlasMaterial)
            {
                GetComponent<Renderer>().sharedMaterial = MyAtlasController.atlasMaterial;
            }
            atlas = "TutorialAtlas";
            texture = tx.ToString();
            base.Update();
        }
    }
}
