// Stand-in for TPMeshTexture (a texture packer's per-mesh atlas mapping): names the atlas and the
// texture in it; the mesh's UVs are left as they are.
using UnityEngine;

public class TPMeshTexture : MonoBehaviour
{
    public string atlas;
    public string texture;

    protected virtual void Update() { }
}
