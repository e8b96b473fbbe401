// Stand-in for the rest of Unity's scene objects the game uses: LineRenderer and SpriteRenderer
// (they keep their points and colour), Sprite, Terrain with its TerrainData and trees, and WWW
// (fetches file: and http: URLs; its texture takes its size from the PNG header).
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length)
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else
                points[index] = position;
        }
        public void SetPositions(Vector3[] positions) { Array.Copy(positions, points, Math.Min(positions.Length, points.Length)); }

        internal override object MemberwiseCloneComponent()
        {
            var copy = (LineRenderer)base.MemberwiseCloneComponent();
            copy.points = (Vector3[])points.Clone();
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale, heightScale, rotation;
        public Color color;
        public int prototypeIndex;
    }

    public sealed class TreePrototype
    {
        public GameObject prefab { get; set; }
    }

    // Tree positions are normalized to the terrain's size, as in Unity.
    public sealed class TerrainData : Object
    {
        TreeInstance[] trees = new TreeInstance[0];
        public Vector3 size { get; set; }
        public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];
        public TreeInstance[] treeInstances { get { return (TreeInstance[])trees.Clone(); } set { trees = (TreeInstance[])value.Clone(); } }
        public int treeInstanceCount { get { return trees.Length; } }
        public TreeInstance GetTreeInstance(int index) { return trees[index]; }
        public void SetTreeInstance(int index, TreeInstance instance) { trees[index] = instance; }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    // Fetches when made (a file: URL by reading the file, others by a blocking request), so it is
    // done at once; a coroutine that yields it goes on in the same frame.
    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly byte[] data = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                    data = File.ReadAllBytes(uri.LocalPath);
                else
                {
                    using (var response = client.GetAsync(uri).GetAwaiter().GetResult())
                    {
                        data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode)
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get; }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        // A new texture on each read, as in Unity; data that is not a PNG gives Unity's 8 x 8 one.
        public Texture2D texture
        {
            get
            {
                byte[] d = data;
                byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
                bool png = d.Length >= 24;
                for (int i = 0; png && i < sig.Length; i++)
                    png = d[i] == sig[i];
                return png ? new Texture2D(BigEndian(d, 16), BigEndian(d, 20)) : new Texture2D(8, 8);
            }
        }
        static int BigEndian(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
    }
}
