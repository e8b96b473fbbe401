/*
 * Runs each editor tool component through the method behind one of its named context-menu items,
 * with play mode off, and checks the objects, meshes, terrain trees, files or settings it changes.
 * Make places a named object at an x position under an optional parent, Menu finds and invokes the
 * method for a menu item by reflection, and Names lists a transform's direct children in order.
 * The base class resets the world before each test. The screenshot test also moves the working
 * directory and data path, and puts both back in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The editor tools, run as the editor runs them: not playing, by their context-menu items.
public class EditorToolTests : GameTest
{
    public EditorToolTests()
    {
        // This is set in the constructor so it applies to every test. The base constructor has
        // already reset the engine by this point.
        Application.isPlaying = false;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f)
    {
        var go = Scenes.Make(name, parent);
        go.transform.position = new Vector3(x, 0f, 0f);
        return go;
    }

    static void Menu(Component c, string item)
    {
        // Single throws unless exactly one method, public or not, has a ContextMenu attribute with
        // this exact item text. A missing or duplicated menu item therefore fails the test.
        c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Single(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item)).Invoke(c, null);
    }

    static string[] Names(Transform t)
    {
        // Iterating a Transform yields only its direct children, in sibling order.
        return t.Cast<Transform>().Select(c => c.name).ToArray();
    }

    [Fact]
    public void ChangeMeshMakesRenderedMeshesBreakable()
    {
        var tool = Scenes.Make<AddScripts>("Wall");
        var bricks = new Mesh { name = "Brick fractured" };
        tool.newMeshes = new[] { bricks, new Mesh { name = "Glassy" } };
        var brick = Make("Brick 1", tool.transform);
        var glass = Make("Glass", tool.transform);
        var rope = Make("Rope", tool.transform);
        foreach (var go in new[] { brick, glass, rope })
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = go.name };
        // Rope gets a MeshFilter but no MeshRenderer.
        brick.AddComponent<MeshRenderer>();
        glass.AddComponent<MeshRenderer>();

        Menu(tool, "ChangeMesh");

        // Brick 1 ends with the supplied brick mesh on both its filter and its new collider. Glass
        // instead keeps a copy of its own mesh, named with Instance, and is set up as a heavy
        // kinematic breakable on the Destroyer layer.
        Assert.Same(bricks, brick.GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(bricks, brick.GetComponent<MeshCollider>().sharedMesh);
        Assert.Equal("Glass Instance", glass.GetComponent<MeshCollider>().sharedMesh.name);
        Assert.True(glass.GetComponent<MeshCollider>().convex);
        Assert.Equal(LayerMask.NameToLayer("Destroyer"), glass.layer);
        Assert.Equal("Player", glass.GetComponent<gDestroyObj>().breakObjTag);
        Assert.True(glass.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(500f, glass.GetComponent<Rigidbody>().mass);
        Assert.False(glass.GetComponent<Meshinator>().enabled);
        // Rope had no renderer, so the tool leaves it with only the MeshFilter added above.
        Assert.Single(rope.GetComponents<Component>(), c => !(c is Transform));
    }

    [Fact]
    public void FindMeshColliderListsConvexCollidersOfOver200Vertices()
    {
        var tool = Scenes.Make<FindConvexMeshCollider>("Level");
        // 201 vertices is one more than the Small collider's 200.
        var big = new Mesh { vertices = new Vector3[201] };
        var found = Make("Big", tool.transform);
        found.AddComponent<MeshCollider>().sharedMesh = big;
        found.GetComponent<MeshCollider>().convex = true;
        Make("Concave", tool.transform).AddComponent<MeshCollider>().sharedMesh = big;
        var small = Make("Small", tool.transform).AddComponent<MeshCollider>();
        small.sharedMesh = new Mesh { vertices = new Vector3[200] };
        small.convex = true;

        Menu(tool, "FindMeshCollider");

        // Of the three colliders, only the one that is both convex and built on the 201-vertex
        // mesh is listed. Concave shares that mesh but is not convex, and Small is convex with 200
        // vertices.
        Assert.Equal(new[] { found }, tool.objects);
    }

    [Fact]
    public void RenameMissionsNumbersChildrenAsMissions()
    {
        var tool = Scenes.Make<RenameMissions>("Missions");
        Make("A", tool.transform).AddComponent<MultiMission>();
        Make("B", tool.transform);

        Menu(tool, "Rename Missions");

        // Children are renamed by position, counting from 1. Each ends with exactly one
        // MultiMission, whether it had one before or not.
        Assert.Equal(new[] { "Mission [1]", "Mission [2]" }, Names(tool.transform));
        Assert.All(tool.transform.Cast<Transform>(), c => Assert.Single(c.GetComponents<MultiMission>()));
    }

    [Fact]
    public void SortChildesInParentToolsSortGroupAndNumber()
    {
        var tool = Scenes.Make<SortChildesInParent>("Props");
        foreach (var n in new[] { "Tree", "Tree (1)", "Rock (2)" })
            Make(n, tool.transform);
        // Names that differ only by a trailing number in parentheses share a group. Tree and Tree
        // (1) go into a Tree group, and both are renamed Tree inside it.
        Menu(tool, "Sort objects by name put in groups");
        var sorted = tool.transform.Find("SortedObjects");
        Assert.Equal(new[] { "Tree", "Rock" }, Names(sorted));
        Assert.Equal(new[] { "Tree", "Tree" }, Names(sorted.Find("Tree")));

        tool = Scenes.Make<SortChildesInParent>("Route");
        tool.gameObject.AddComponent<MultiMission>();
        foreach (var n in new[] { "WP 2", "WP 0", "WP 1" })
        {
            var wp = Make(n, tool.transform);
            wp.AddComponent<Waypoint>();
            wp.AddComponent<MultiMission>();
            wp.tag = "Finish";
        }
        // After this pass the children are named [0] to [2] by position. The last one gets a
        // Checkpoint with index 2 and a trigger sphere of radius 20, and loses its Waypoint and
        // Finish tag. The parent is renamed CheckPoints and loses its MultiMission.
        Menu(tool, "Sort and add checkpoints in childes");
        Assert.Equal("CheckPoints", tool.name);
        Assert.Null(tool.GetComponent<MultiMission>());
        Assert.Equal(new[] { "[0]", "[1]", "[2]" }, Names(tool.transform));
        var last = tool.transform.GetChild(2);
        Assert.Equal(2, last.GetComponent<Checkpoint>().checkpointIndex);
        Assert.Equal(20f, last.GetComponent<SphereCollider>().radius);
        Assert.True(last.GetComponent<SphereCollider>().isTrigger);
        Assert.Null(last.GetComponent<Waypoint>());
        Assert.Equal("Untagged", last.tag);

        // Reversing moves the old third child to the front and renumbers from 1, so names now run
        // [1] to [3]. The moved child gets checkpoint index 1.
        Menu(tool, "Reverse childes");
        Assert.Equal(new[] { "[1]", "[2]", "[3]" }, Names(tool.transform));
        Assert.Equal(0, last.GetSiblingIndex());
        Assert.Equal(1, last.GetComponent<Checkpoint>().checkpointIndex);

        tool.name = "Route";
        last.gameObject.AddComponent<MultiMission>();
        last.SetAsLastSibling();
        // The parent is renamed and the re-added MultiMission is stripped. The 1-based names from
        // the reverse pass are kept, so last, moved back to the end, is named [3].
        Menu(tool, "Rename and Remove trash from checkpoints");
        Assert.Equal("CheckPoints", tool.name);
        Assert.Equal(new[] { "[1]", "[2]", "[3]" }, Names(tool.transform));
        Assert.Null(last.GetComponent<MultiMission>());
        Assert.Equal("[3]", last.name);

        // Sorting again leaves the [1] to [3] names in place. The last child's checkpoint index
        // now matches its name, 3, rather than its position, 2.
        Menu(tool, "Sort and add checkpoints in childes");
        Assert.Equal(new[] { "[1]", "[2]", "[3]" }, Names(tool.transform));
        Assert.Equal(3, last.GetComponent<Checkpoint>().checkpointIndex);
    }

    [Fact]
    public void SetIdsNumbersActiveCheckpointsInOrder()
    {
        var tool = Scenes.Make<SetCheckpointsIds>("Route");
        var a = Scenes.Make<Checkpoint>("A", tool.transform);
        var b = Scenes.Make<Checkpoint>("B", a.transform);
        var c = Scenes.Make<Checkpoint>("C", tool.transform);
        var off = Scenes.Make<Checkpoint>("Off", tool.transform, false);
        off.checkpointIndex = 9;

        // Active checkpoints are numbered in hierarchy order, so B, a child of A, falls between A
        // and C. The inactive checkpoint is skipped and keeps its 9.
        Menu(tool, "SetIds");

        Assert.Equal(new[] { 0, 1, 2, 9 }, new[] { a, b, c, off }.Select(p => p.checkpointIndex));
    }

    [Fact]
    public void TerrainChangeToolsMarkDeleteAndThinTrees()
    {
        var tool = Make("Terrain", null, 10f).AddComponent<TerrainChange>();
        var data = new TerrainData { size = new Vector3(100f, 10f, 100f) };
        // Seven trees sit at normalized x 0, 0.1, up to 0.6, all at normalized z 0.5.
        data.treeInstances = Enumerable.Range(0, 7).Select(i => new TreeInstance { position = new Vector3(i / 10f, 0f, 0.5f) }).ToArray();
        tool.gameObject.AddComponent<Terrain>().terrainData = data;
        tool.gameObject.AddComponent<TerrainCollider>().terrainData = data;
        tool.objToDestoy = Engine.MakePrefab(Make("TreeMark"));
        tool.objToDestoy.AddComponent<TreeIds>();

        Menu(tool, "SetTreeToDestroy");
        var marks = tool.GetComponentsInChildren<TreeIds>();
        Assert.Equal(Enumerable.Range(0, 7), marks.Select(m => m.Id));
        // Tree 3 is at normalized (0.3, 0, 0.5). Scaled by the 100-unit terrain size and shifted
        // by the terrain's x of 10, its mark lands at (40, 0, 50).
        Assert.Equal(new Vector3(40f, 0f, 50f), marks[3].transform.position);

        Menu(tool, "DeleteTreeToDestroy");
        // Deleting removes every mark that SetTreeToDestroy placed under the terrain.
        Assert.Equal(0, tool.transform.childCount);

        Menu(tool, "RemoveTree");
        // The trees at indices 0, 3 and 6 are gone, and the remaining four come back in reverse
        // order.
        Assert.Equal(new[] { 0.5f, 0.4f, 0.2f, 0.1f }, data.treeInstances.Select(t => t.position.x));
    }

    [Fact]
    public void ScreenshotCreatesTheFolderAndWritesTheImage()
    {
        // A fresh folder under the temp path keeps the relative screenshot path away from other
        // tests and real assets.
        string cwd = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "shots-" + Guid.NewGuid());
        string data = Application.dataPath;
        Directory.CreateDirectory(dir);
        try
        {
            Directory.SetCurrentDirectory(dir);
            Application.dataPath = Path.Combine(dir, "Assets");
            var tool = Scenes.Make<Screenshoter>("Camera");
            tool.NameScreenshotFile = "Shot";

            Menu(tool, "Screenshot");

            // The Screenshots folder does not exist before the call. The file appears there under
            // the data path, named from NameScreenshotFile with a .png extension.
            var png = File.ReadAllBytes(Path.Combine(dir, "Assets", "Screenshots", "Shot.png"));
            // Compares three header bytes after the first with the expected image signature.
            Assert.Equal(new byte[] { 0x50, 0x4e, 0x47 }, png.Skip(1).Take(3));
        }
        finally
        {
            // The working directory and data path are shared global state. They are restored even
            // when an assertion fails, so later tests do not resolve paths inside the deleted
            // folder.
            Directory.SetCurrentDirectory(cwd);
            Application.dataPath = data;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void SkyScraperSpawnerStacksFloorsSetsRoofAndClears()
    {
        var tool = Scenes.Make<SkyScraperSpawner>("Tower");
        tool.Floors = new[] { Make("F0", tool.transform), Make("F1", tool.transform) };
        tool.Floors[1].transform.localPosition = new Vector3(0f, 0f, 2f);
        tool.Roof = Make("Roof", tool.transform);
        tool.roofOffset = 1f;
        tool.countFloor = 3;

        tool.Spawn();
        // The first three children are the two floor prototypes and the roof, so spawned clones
        // start at index 3.
        var clones = tool.transform.Cast<Transform>().Skip(3).ToArray();
        // With three floors and two prototypes, the clones use F0, F1, F0 in turn. Each name
        // carries its spawn index, and they sit at z 2, 4 and 6.
        Assert.Equal(new[] { "F0 0 (Clone)", "F1 1 (Clone)", "F0 2 (Clone)" }, clones.Select(c => c.name));
        Assert.Equal(new[] { 2f, 4f, 6f }, clones.Select(c => c.localPosition.z));

        tool.SetRoof();
        Assert.Equal(4.5f, tool.Roof.transform.localPosition.z);

        tool.Clear();
        // Clear destroys only the spawned clones and keeps the prototypes and the roof.
        Assert.Equal(new[] { "F0", "F1", "Roof" }, Names(tool.transform));
    }

    [Fact]
    public void LineRenderersControlKeepsParsedLinesOnTheirAnchors()
    {
        var tool = Scenes.Make<LineRenderersControl>("Lines");
        var line = Make("Plane A", tool.transform).AddComponent<LineRenderer>();
        Make("Start", line.transform, 1f);
        var end = Make("End", line.transform, 4f);

        Menu(tool, "ParseTransforms");
        Engine.Frame();
        // After parsing, each frame copies the Start and End children's positions into the line's
        // two points.
        Assert.Equal(new Vector3(1f, 0f, 0f), line.GetPosition(0));
        end.transform.position = new Vector3(7f, 0f, 0f);
        Engine.Frame();

        Assert.Single(tool.lineList);
        // Moving End to x 7 shows up as point 1 after one more frame, and the parse listed this
        // one line only once.
        Assert.Equal(new Vector3(7f, 0f, 0f), line.GetPosition(1));
    }

    [Fact]
    public void SetUpLineStretchesTheLineBetweenItsChildren()
    {
        var tool = Scenes.Make<SetUpLine>("Line");
        var line = tool.gameObject.AddComponent<LineRenderer>();
        Make("P1", tool.transform, 2f);
        Make("P2", tool.transform, 5f);

        Menu(tool, "Change line");

        // The line's two points come from the children, in child order: x 2, then x 5.
        Assert.Equal(new[] { 2f, 5f }, new[] { line.GetPosition(0).x, line.GetPosition(1).x });
    }

    [Fact]
    public void TestStuffSetsTheTimeScale()
    {
        var tool = Scenes.Make<TestStuff>("Test");
        foreach (var scale in new[] { "0.5", "1", "2", "4" })
        {
            Menu(tool, "SetTimeScaleX" + scale);
            // Each scale has its own menu item whose name ends in the scale's text. Parsing with
            // the invariant culture keeps "0.5" from depending on the machine's decimal separator.
            Assert.Equal(float.Parse(scale, System.Globalization.CultureInfo.InvariantCulture), Time.timeScale);
        }
    }

    [Fact]
    public void MyMeshTexturePutsTheAtlasOnTheRendererInTheEditor()
    {
        var go = Make("Sign");
        go.AddComponent<MeshRenderer>();
        var tool = go.AddComponent<MyMeshTexture>();

        Engine.Frame();

        // One frame is enough for the tool to set the shared atlas material on the renderer, even
        // outside play mode.
        Assert.Same(MyAtlasController.atlasMaterial, go.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal("TutorialAtlas", tool.atlas);
        Assert.Equal("None", tool.texture);
    }
}
