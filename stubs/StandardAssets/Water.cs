// Stand-in for Unity Standard Assets' water rendering (PlanarReflection, WaterBase): nothing is
// drawn; each records the tile and camera it was last given and how many times.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public abstract class WaterTileRecorder : MonoBehaviour
    {
        public Transform lastTile;
        public Camera lastCamera;
        public int renderCount;

        public void WaterTileBeingRendered(Transform tr, Camera currentCam)
        {
            lastTile = tr;
            lastCamera = currentCam;
            renderCount++;
        }
    }

    public class PlanarReflection : WaterTileRecorder { }

    public class WaterBase : WaterTileRecorder { }
}
