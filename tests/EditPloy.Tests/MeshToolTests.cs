/*
 * Drives the push/pull and bevel tools against a unit cube in the shared static
 * EditPolyEx.Context. It checks three things: the editable mesh, the compiled MeshFilter mesh and
 * the CollectCommandManager undo history. Each helper that starts a tool first calls SetUpCube,
 * which replaces the target, the mesh and the history, so no test depends on what an earlier one
 * left. Tools get their events in the order they expect: OnEnable, then Start, then mouse,
 * property or key events. The read-back helpers rebuild their lists on every call, so each
 * assertion sees the current state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Zenrovik.EditPloy;

// Push/pull and bevel, driven through the tools' own handlers on a unit cube.
public class MeshToolTests : AppTest
{
    static SimplePolygon Face(params float[] c)
    {
        var v = new List<Vector3>();
        // Reads the flat list in threes, so Face(0,1,0, 0,1,1, ...) yields (0,1,0), (0,1,1), and
        // so on. A length that is not a multiple of three would index past the end.
        for (int i = 0; i < c.Length; i += 3) v.Add(new Vector3(c[i], c[i + 1], c[i + 2]));
        return new SimplePolygon(v, null);
    }

    // Unit cube, faces counter-clockwise seen from outside (from inside for a room).
    static void SetUpCube(bool room = false)
    {
        // From (0.5, 2.5, -1.5), pitched 45 degrees down, the camera looks along about (0, -0.71,
        // 0.71). That is close to the line toward the top-face centre (0.5, 1, 0.5), so the points
        // MouseAt projects land on screen.
        Camera.main.transform.position = new Vector3(0.5f, 2.5f, -1.5f);
        Camera.main.transform.rotation = Quaternion.Euler(45, 0, 0);
        var shape = new GameObject("Shape");
        shape.AddComponent<MeshFilter>();
        EditPolyEx.Context.Target = shape;
        var mesh = new EditableMesh();
        mesh.AddPolygon(Face(0, 1, 0, 0, 1, 1, 1, 1, 1, 1, 1, 0));
        mesh.AddPolygon(Face(0, 0, 0, 1, 0, 0, 1, 0, 1, 0, 0, 1));
        mesh.AddPolygon(Face(0, 0, 0, 0, 1, 0, 1, 1, 0, 1, 0, 0));
        mesh.AddPolygon(Face(0, 0, 1, 1, 0, 1, 1, 1, 1, 0, 1, 1));
        mesh.AddPolygon(Face(0, 0, 0, 0, 0, 1, 0, 1, 1, 0, 1, 0));
        mesh.AddPolygon(Face(1, 0, 0, 1, 1, 0, 1, 1, 1, 1, 0, 1));
        if (room)
            foreach (var face in mesh.AllPolygons()) face.Invert();
        EditPolyEx.Context.EditableMesh = mesh;
        // History is cleared after the compile, so building the cube is never an undo step. A
        // test's first tool action is then the only entry Assert.Single sees.
        EditPolyEx.Context.CompileAll();
        CollectCommandManager.Clear();
    }

    static List<SimplePolygon> Faces() => EditPolyEx.Context.EditableMesh.AllPolygons().ToList();
    static List<Vector3> Points() => Faces().SelectMany(f => f.GetPositions()).ToList();
    static float Top() => Points().Max(p => p.y);
    /// <summary>
    /// Collapses the positions of all faces with Comparer.IsEquivalent: the cube lists 6 x 4 = 24
    /// positions, which collapse to 8 corners.
    /// </summary>
    static int VertexCount() => Points().Aggregate(new List<Vector3>(), (l, p) => { if (!l.Any(q => Comparer.IsEquivalent(q, p))) l.Add(p); return l; }).Count;

    // Every edge is met once by the same edge running the other way in another face.
    static bool Closed()
    {
        var edges = Faces().SelectMany(f => Enumerable.Range(0, f.GetEdgeCount()).Select(f.GetPureEdge)).ToList();
        // Each directed edge must meet exactly one reversed copy. An open hole gives 0 matches and
        // a doubled face gives 2, and both fail. With no faces at all, All is true, so an empty
        // mesh would pass this check.
        return edges.All(e => edges.Count(o => o.IsEquivalent(e.Clone().Invert())) == 1);
    }

    static void MouseAt(float x, float y, float z)
    {
        Player.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, z)));
        Player.Step();
    }

    // Picks the top face and drags it up to 1.3, ending the drag with a click.
    static PushPullTool DragTopUp(bool room = false)
    {
        SetUpCube(room);
        var tool = new PushPullTool();
        tool.OnEnable();
        tool.Start();
        MouseAt(0.5f, 1f, 0.5f);
        tool.OnMouseMove();
        tool.OnLMBDown();
        MouseAt(0.5f, 1.3f, 0.5f);
        tool.OnMouseMove();
        tool.OnLMBDown();
        return tool;
    }

    static BevelTool BevelTopFrontEdge()
    {
        SetUpCube();
        // The edge from (0,1,0) to (1,1,0) is the one shared by the top face and the front face.
        EditPolyEx.SelectedElements.SetEdges(new List<Edge> { new Edge(new Vector3(0, 1, 0), new Vector3(1, 1, 0)) });
        var tool = new BevelTool();
        tool.OnEnable();
        tool.Start();
        tool.OnPropertiesChanged();
        tool.Properties<BevelToolProperties>().width = 0.1f;
        tool.Properties<BevelToolProperties>().segments = 1;
        tool.OnPropertiesChanged();
        return tool;
    }

    [Fact]
    public void PushPullTypedHeightGivesTallerBoxWithOneUndoStep()
    {
        var tool = DragTopUp();
        Assert.Equal(1.3f, Top(), 3);
        // Typed heights count in thousandths from the original top at 1. "250" gives 1 + 0.25 =
        // 1.25, replacing the dragged 1.3.
        tool.SetPropertie("250");
        tool.OnLMBDown();

        Assert.Equal(6, Faces().Count);
        Assert.Equal(8, VertexCount());
        Assert.True(Closed());
        Assert.Equal(1.25f, Top(), 4);
        Assert.Contains(Faces(), f => f.Plane.Normal.y > 0.99f && f.GetPositions().All(p => Mathf.Abs(p.y - 1.25f) < 1e-4f));
        Assert.Equal(24, EditPolyEx.Context.Target.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        // The drag and the typed height together form one undo entry, which the revoke and
        // recovery below undo and redo as a whole.
        Assert.Single(CollectCommandManager.linkedListCommand);

        CollectCommandManager.RevokeCommand();
        Assert.Equal(1f, Top(), 4);
        Assert.Equal(6, Faces().Count);
        CollectCommandManager.RecoveryCommand();
        Assert.Equal(1.25f, Top(), 4);
        Assert.True(Closed());
    }

    [Fact]
    public void BevelReplacesEdgeByOneChamferFace()
    {
        BevelTopFrontEdge().End();

        // One chamfer face is added (6 + 1 = 7), and the edge's 2 end corners become 4 (8 - 2 + 4
        // = 10).
        Assert.Equal(7, Faces().Count);
        Assert.Equal(10, VertexCount());
        Assert.True(Closed());
        var chamfer = Faces().Single(f => f.Plane.Normal.y > 0.7f && f.Plane.Normal.z < -0.7f);
        Assert.Contains(chamfer.GetPositions(), p => Comparer.IsEquivalent(p, new Vector3(0, 0.9f, 0)));
        Assert.Contains(chamfer.GetPositions(), p => Comparer.IsEquivalent(p, new Vector3(1, 1, 0.1f)));
        // The left and right faces each gain a corner where the edge was cut, so two quads become
        // pentagons.
        Assert.Equal(2, Faces().Count(f => f.GetVertexCount() == 5));
        Assert.DoesNotContain(Points(), p => Comparer.IsEquivalent(p, new Vector3(0, 1, 0)));
    }

    [Fact]
    public void UnparsableHeightChangesNothing()
    {
        var tool = DragTopUp();
        var before = Points();
        tool.SetPropertie("abc");
        Assert.Equal(before, Points());
        Assert.Equal(1.3f, Top(), 3);
    }

    [Fact]
    public void PushStopsAtOppositeFace()
    {
        var tool = DragTopUp();
        tool.SetPropertie("-500");
        Assert.Equal(0.5f, Top(), 4);
        Assert.True(Closed());

        tool.SetPropertie("-2000");
        // The cube is only 1000 thousandths deep, so "-2000" is held at "-1000" and shown that way
        // in the first input field.
        Assert.Equal("-1000", UInput.Pairs[0].text);
        Assert.DoesNotContain(Points(), p => p.y < -1e-4f);
        // The top meets the bottom face: the box is pushed flat and nothing is left.
        Assert.Empty(Faces());
    }

    [Fact]
    public void CancelRestoresTheCube()
    {
        var tool = DragTopUp();
        tool.SetPropertie("250");
        tool.OnKeyDown(KeyCode.Escape);
        Assert.Equal(6, Faces().Count);
        Assert.Equal(1f, Top(), 4);
        Assert.True(Closed());

        BevelTopFrontEdge().OnKeyDown(KeyCode.Escape);
        Assert.Equal(6, Faces().Count);
        Assert.Equal(8, VertexCount());
        Assert.True(Closed());
    }

    [Fact]
    public void LoweringARoomCeilingKeepsTheWallsFacingIn()
    {
        var tool = DragTopUp(room: true);
        // A face faces in when its normal points against the vector from the cube centre (0.5,
        // 0.5, 0.5) to one of its corners, which makes the dot product negative.
        void FacingIn() => Assert.All(Faces(), f => Assert.True(Vector3.Dot(f.Plane.Normal, f.GetPositions()[0] - new Vector3(0.5f, 0.5f, 0.5f)) < 0));
        tool.SetPropertie("250");
        // With inverted faces the same "250" moves the ceiling down instead of up: 1 - 0.25 =
        // 0.75.
        Assert.Equal(0.75f, Top(), 4);
        FacingIn();
        tool.OnKeyDown(KeyCode.Escape);
        Assert.Equal(1f, Top(), 4);
        FacingIn();
    }
}
