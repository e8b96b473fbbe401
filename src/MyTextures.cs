/*
 * Names of the textures in the tutorial atlas; MyMeshTexture uses the name of the chosen member.
 */
public enum MyTextures
{
    None
}
