// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual axes, set by the host
// (as the on-screen controls would) and read by the game; an axis never set reads 0.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0f; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
    }
}
