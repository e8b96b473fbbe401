// Stand-in for CnControls' CnInputManager: virtual axes, set by the host (as the touch controls
// would) and read by the game; an axis never set reads 0.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0f; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
    }
}
