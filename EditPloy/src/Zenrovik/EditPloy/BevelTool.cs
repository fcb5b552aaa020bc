/*
 * Bevels the selected vertices, edges or polygons of the editable mesh and rebuilds the result
 * each time the tool's properties change. Start clones the whole mesh as a backup. The first
 * property change records undo, then builds EdgeGroups with BevelInitializer, which also removes
 * every affected polygon from the mesh. Every later change calls the static Bevel on fresh clones
 * of those original polygons, so widths never accumulate. Bevel runs in a fixed order: edge strips
 * first, which move clone vertices and cache arc points and moved positions in a BevelContext,
 * then vertex caps, then apex, fixed-point and middle-point patches that read those moved
 * positions. Done keeps the result and Cancel restores the backup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Registers the tool in the Add group with its inspector help text and a priority used to
    /// place it among other tools.
    /// </summary>
    [Tool(EToolGroup.Add, true, "", desc = "The bevel tool allows you to create chamfered or rounded corners to geometry. A bevel is an effect that smooths out edges and corners." +
        "Vertices, Edges or Polygons have to be selected before selecting BevelTool and then change the properties described below in the inspector.\n\n" +
        "<b>Steps</b>\n" +
        "1. Select Vertex(s), edge(s) or polygon(s) with VertexTool, EdgeTool, or PolygonTool.\n" +
        "2. Adjust Width, Segments or Profile value in Properties." ,
        docwebsite = "https://docs.example/addtools.html#bevel-tool",
        priority = 1009)]
    public class BevelTool : SelectTool
    {
        /// <summary>
        /// Groups built once by BevelInitializer on the first property change. Every later Bevel
        /// call clones the original polygons held here, so each width change starts again from the
        /// unbevelled geometry rather than from the last result.
        /// </summary>
        [SerializeField]
        List<EdgeGroup> sortedGroups_ = null;
        /// <summary>
        /// Whole-mesh clone taken in Start before anything is modified; Cancel swaps it back in
        /// when a bevel is in progress.
        /// </summary>
        EditableMesh backupEdMesh_ = null;
        /// <summary>
        /// Width of the last result written to the mesh; reset to 0 when the groups are built. The
        /// clamp-overlap loop uses it as the lower end when it halves a width that failed
        /// verification.
        /// </summary>
        float prevBevelWidth_ = 0.0f;
        /// <summary>
        /// Moves Started (inside Start), Ready, Bevel (after the first property change), Finished.
        /// End, Undo, Cancel and Done branch on it.
        /// </summary>
        [SerializeField]
        BevelToolStage stage_ = BevelToolStage.Ready;

        /// <summary>
        /// The base select tool works on edges; vertex and polygon selections are turned into edges
        /// by ElementSet.GetAllEdges in BevelInitializer.
        /// </summary>
        public BevelTool() : base(EElementType.Edge)
        {
        }

        public enum EdgeGroupType
        {
            Edges,              // general case found in edge group
            Point,              // either vertex of edge in edge group is the same position
            EitherPointOfEdge,  // only one vertex has been included to edge group
            /// <summary>
            /// Vertex whose surrounding polygons all belong to an edge group and form one adjacent
            /// ring; BevelApex caps it with a polygon through the moved copies of that vertex.
            /// </summary>
            Apex,
            FixedPoint,         // fixed bevel edge of a vertex which has N number of edges (N >= 4)
            MiddlePoint         // middle point that is one of vertices of selected edge. It is between selected edge.
        }
        /// <summary>
        /// A connected chain or loop of selected edges, or one of the single-vertex patches derived
        /// from it, together with the original polygons it affects. Its type decides which Bevel
        /// pass handles it.
        /// </summary>
        [System.Serializable]
        public class EdgeGroup
        {
            [SerializeField]
            public EdgeGroupType type;

            /// <summary>
            /// For Point, Apex, MiddlePoint and EitherPointOfEdge groups this holds one degenerate
            /// edge whose p0 is the vertex. FixedPoint groups add a second, real edge after it.
            /// </summary>
            [SerializeField]
            public List<Edge> edges = new List<Edge>();

            /// <summary>
            /// Original polygons to clone and reshape. Order carries meaning: Apex lists them in
            /// adjacency ring order, MiddlePoint puts the chosen polygon last, and FixedPoint holds
            /// the two polygons on either side of its edge.
            /// </summary>
            [SerializeField]
            public List<SimplePolygon> polygons;

            public EdgeGroup()
            {

            }
            public EdgeGroup(Edge edge, EdgeGroupType _type)
            {
                edges.Add(edge);
                type = _type;
            }
            public void AddEdge(Edge edge)
            {
                edges.Add(edge);    
            }
            /// <summary>
            /// Open means some edge's p0 is not any other edge's p1. A closed loop has no such
            /// edge, so GetStartingPositions returns null. A single edge, or a degenerate Point
            /// edge, counts as open.
            /// </summary>
            public bool IsOpen()
            {
                return GetStartingPositions() != null;
            }
            /// <summary>
            /// True if Edge.IsConnected accepts any edge already in the group.
            /// SplitEdgesToEdgeGroups relies on this test to grow groups.
            /// </summary>
            public bool IsConnected(Edge edge)
            {
                for (int i = 0; i < edges.Count; i++)
                {
                    if (edge.IsConnected(edges[i]))
                        return true;
                }

                return false;
            }
            /// <summary>
            /// Walks the edges head to tail from each starting position, or from edges[0].p0 for a
            /// closed loop. Each walk becomes one ordered list of vertices. Example: closed A→B,
            /// B→C, C→A gives [[A,B,C]]; open A→B, B→C gives [[A,B,C]]. The walk only follows edges
            /// in their stored direction, so it depends on the group being consistently oriented.
            /// </summary>
            public List<List<Vector3>> CalculateConnectedVerticesSet()
            {
                List<Vector3> startingPositions = GetStartingPositions();
                if (startingPositions == null)
                {
                    startingPositions = new List<Vector3>();
                    startingPositions.Add(edges[0].p0);
                }

                List<List<Vector3>> ret = new List<List<Vector3>>();
                for (int i = 0; i < startingPositions.Count; i++)
                {
                    Vector3 pos = startingPositions[i];

                    List<Vector3> connected = new List<Vector3>();
                    connected.Add(pos);

                    bool bContinue = true;
                    while(bContinue)
                    {
                        bContinue = false;
                        for (int edgeIdx = 0; edgeIdx < edges.Count; edgeIdx++)
                        {
                            // Only an edge that leaves the current position is followed; an edge
                            // arriving at it is ignored.
                            if (!Comparer.IsEquivalent(edges[edgeIdx].p0, pos))
                                continue;

                            // Stops a closed loop from re-adding its first vertex. For C→A with A
                            // first, the walk ends with [A,B,C] instead of repeating A.
                            if (Comparer.IsEquivalent(connected[0], edges[edgeIdx].p1))
                                continue;

                            pos = edges[edgeIdx].p1;
                            connected.Add(pos);
                            bContinue = true;
                            break;
                        }
                    }
                    ret.Add(connected);
                }

                return ret;

            }

            /// <summary>
            /// Returns every group edge touching pos at either end, or null rather than an empty
            /// list when none do.
            /// </summary>
            public List<Edge> FindEdgeConnectedToPos(Vector3 pos)
            {
                List<Edge> connected = new List<Edge>();
                for (int i = 0; i < edges.Count; i++)
                {
                    if (Comparer.IsEquivalent(edges[i].p0, pos) || Comparer.IsEquivalent(edges[i].p1, pos))
                        connected.Add(edges[i]);
                }

                if (connected.Count == 0) 
                    connected = null;
                return connected;
            }
            /// <summary>
            /// End positions are p1 values that no other edge continues from. The result is null
            /// for a closed loop, mirroring GetStartingPositions.
            /// </summary>
            public List<Vector3> GetEndingPositions()
            {
                List<Vector3> endPositions = new List<Vector3>();
                for (int i = 0; i < edges.Count; i++)
                {
                    bool hasNext = false;
                    for (int j = 0; j < edges.Count; j++)
                    {
                        if (i == j)
                            continue;

                        if (Comparer.IsEquivalent(edges[i].p1, edges[j].p0))
                        {
                            hasNext = true;
                            break;
                        }
                    }

                    if (!hasNext) 
                        endPositions.Add(edges[i].p1);
                }

                if (endPositions.Count == 0)
                    return null;

                return endPositions;
            }
            /// <summary>
            /// Start positions are p0 values that no other edge arrives at. A null result is what
            /// IsOpen and CalculateConnectedVerticesSet treat as a closed loop.
            /// </summary>
            public List<Vector3> GetStartingPositions()
            {
                List<Vector3> startingPositions = new List<Vector3>();
                for (int i = 0; i < edges.Count; i++)
                {
                    bool hasPrev = false;
                    for (int j = 0; j < edges.Count; j++)
                    {
                        if (i == j)
                            continue;

                        if (Comparer.IsEquivalent(edges[i].p0, edges[j].p1))
                        {
                            hasPrev = true;
                            break;
                        }
                    }

                    if (!hasPrev)
                        startingPositions.Add(edges[i].p0);
                }

                if (startingPositions.Count == 0)
                    return null;

                return startingPositions;
            }
            /// <summary>
            /// Counts edges with pos at either end. For a vertex in the middle of a chain this is
            /// 2; at a chain end it is 1.
            /// </summary>
            public int CountEdgeContainingPos(Vector3 pos)
            {
                int count = 0;
                for (int i = 0; i < edges.Count; i++)
                {
                    if (Comparer.IsEquivalent(edges[i].p0, pos) ||
                         Comparer.IsEquivalent(edges[i].p1, pos))
                    {
                        count++;
                    }
                }
                return count;
            }

            /// <summary>
            /// True unless pos matches a start or end of the chain. In a closed loop both lists are
            /// null, so every vertex counts as middle.
            /// </summary>
            public bool IsMiddle(Vector3 pos)
            {
                List<Vector3>[] terminalPoses = { GetStartingPositions(), GetEndingPositions() };
                for (int i = 0; i < terminalPoses.Length; i++)
                {
                    if (terminalPoses[i] == null)
                        continue;

                    for (int j = 0; j < terminalPoses[i].Count; j++)
                    {
                        if (Comparer.IsEquivalent(pos, terminalPoses[i][j]))
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Orders groups by reference equality, then by GetHashCode. The order has no geometric
        /// meaning.
        /// </summary>
        class EdgeGroupComparer : IComparer<EdgeGroup>
        {
            public int Compare(EdgeGroup edge_group0, EdgeGroup edge_group1)
            {
                if (edge_group0 == edge_group1)
                    return 0;

                if (edge_group0.GetHashCode() < edge_group1.GetHashCode())
                   return -1;

                return 1;
            }
        }

        /// <summary>
        /// Converts the current selection into typed EdgeGroups with their polygons. It collects
        /// every polygon the bevel will rebuild in polygons_reserved_to_remove_ and removes those
        /// polygons from the mesh at the end.
        /// </summary>
        public class BevelInitializer
        {
            /// <summary>
            /// Filled by the FindPolygons* and Init* helpers during FillPolygonListInGroup. A
            /// HashSet, so a polygon shared by several groups is removed only once.
            /// </summary>
            HashSet<SimplePolygon> polygons_reserved_to_remove_ = null;
            /// <summary>
            /// Null elements default to the editor selection, and a null vert_dict makes the
            /// helpers use the context's VertexDict. Returns null, with the mesh untouched, when
            /// there are no edges or no group ends up with polygons.
            /// </summary>
            public List<EdgeGroup> Init(ElementSet elements = null, VertexDict vert_dict = null)
            {
                if (elements == null)
                    elements = EditPolyEx.SelectedElements;

                List<Edge> edges = elements.GetAllEdges();
                if (edges == null)
                    return null;

                List<EdgeGroup> groups = SplitEdgesToEdgeGroups(edges);
                if (groups == null)
                    return null;

                // Must be allocated before FillPolygonListInGroup, because the polygon finders add
                // to it unconditionally.
                polygons_reserved_to_remove_ = new HashSet<SimplePolygon>();
                return FillPolygonListInGroup(groups, vert_dict);
            }
            /// <summary>
            /// Attaches polygons to each group and appends derived vertex groups, in this order:
            /// the edge group itself, then its Apex, MiddlePoint, and EitherPointOfEdge or
            /// FixedPoint groups. Bevel handles groups in passes by type, so the order mainly
            /// decides which group clones a shared polygon first.
            /// </summary>
            private List<EdgeGroup> FillPolygonListInGroup(List<EdgeGroup> edge_groups, VertexDict vert_dict = null)
            {
                List<EdgeGroup> sorted_groups = new List<EdgeGroup>();
                for (int i = 0; i < edge_groups.Count; i++)
                {
                    EdgeGroup edge_group = edge_groups[i];

                    // Tracks polygons already taken by the current edge group only.
                    // InitEitherPoint uses it so that end-vertex caps skip polygons the edge strip
                    // already reshapes.
                    HashSet<SimplePolygon> polygons_added_to_edge_group = new HashSet<SimplePolygon>();

                    // A Point group always gets a non-null list from FindPolygonsAroundPoint, so
                    // it is kept even when that list is empty.
                    if (edge_group.type == EdgeGroupType.Point)
                    {
                        List<SimplePolygon> polygons = FindPolygonsAroundPoint(edge_group, vert_dict);
                        if (polygons != null)
                        {
                            edge_group.polygons = polygons;
                            sorted_groups.Add(edge_group);
                        }
                        continue;
                    }
                    else
                    {
                        // Edge groups with no surrounding polygons are dropped, but their end
                        // vertices are still offered to InitEitherPoint below.
                        List<SimplePolygon> polygons = FindPolygonsAroundEdge(edge_group, polygons_added_to_edge_group);
                        if (polygons.Count > 0)
                        {
                            edge_group.polygons = polygons;
                            sorted_groups.Add(edge_group);

                            // Apex
                            InitApex(edge_group, sorted_groups, vert_dict);

                            // Middle point
                            InitMiddlePoint(edge_group, sorted_groups, vert_dict);
                        }
                        // Both point of edge
                        InitEitherPoint(edge_group, sorted_groups, polygons_added_to_edge_group);
                    }
                }

                // Returning before the removal loop leaves the mesh untouched when nothing can be
                // bevelled.
                if (sorted_groups.Count == 0)
                    return null;

                // The reserved polygons leave the mesh here. OnPropertiesChanged later puts their
                // bevelled clones back, and Cancel restores the backup.
                foreach(var polygon in polygons_reserved_to_remove_)
                {
                    EditPolyEx.Context.EditableMesh.RemovePolygon(polygon);
                }
                return sorted_groups;
            }
          
            /// <summary>
            /// Splits the edges into connected components with a flood fill. Each unused edge seeds
            /// a group, and passes over the remaining edges repeat until a pass adds nothing.
            /// Returns null only when there are no edges.
            /// </summary>
            private List<EdgeGroup> SplitEdgesToEdgeGroups(List<Edge> edges)
            {
                bool[] used = new bool[edges.Count];
                for (int i = 0; i < used.Length; i++)
                    used[i] = false;

                List<EdgeGroup> groups = new List<EdgeGroup>();
                // The group is replaced after each component, so every component gets its own
                // instance.
                EdgeGroup group = new EdgeGroup();

                Edge edge = null;
                // FindCandidateEdge marks the seed as used, so the inner loop never re-adds it.
                while((edge = FindCandidateEdge(used, edges)) != null)
                {
                    group.edges.Add(edge);

                    bool bContinue = true;
                    while (bContinue)
                    {
                        bContinue = false;
                        for (int i = 0; i < edges.Count; i++)
                        {
                            if (used[i])
                                continue;

                            // The edge is tried as stored and then as an inverted clone. The first
                            // orientation the group accepts is stored, so group edges can be
                            // reversed copies rather than the selection's own objects.
                            Edge[] edges2 = { edges[i], edges[i].Clone().Invert() };
                            for (int j = 0; j < edges2.Length; j++)
                            {
                                if (group.IsConnected(edges2[j]))
                                {
                                    used[i] = true;
                                    group.edges.Add(edges2[j]);
                                    bContinue = true;
                                    break;
                                }
                            }
                        }
                    }

                    // A lone edge whose ends coincide, as a vertex selection produces, becomes a
                    // Point group. Every other group keeps the enum default, Edges, which is the
                    // first member.
                    if (group.edges.Count == 1 && group.edges[0].IsPoint())
                        group.type = EdgeGroupType.Point;

                    groups.Add(group);
                    group = new EdgeGroup();
                }

                if (groups.Count == 0)
                    return null;

                return groups;
            }
            /// <summary>
            /// Returns the first unused edge and marks it used in the same step, so the caller's
            /// loop ends once every flag is set.
            /// </summary>
            private Edge FindCandidateEdge(bool[] used_flags, List<Edge> edges)
            {
                for (int i = 0; i < edges.Count; i++)
                {
                    if (!used_flags[i])
                    {
                        used_flags[i] = true;
                        return edges[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// Collects the closed polygons that hold a token at the point's position and reserves
            /// them for removal. Open polygons are left in the mesh.
            /// </summary>
            private List<SimplePolygon> FindPolygonsAroundPoint(EdgeGroup group, VertexDict vert_dict = null)
            {
                if (group.type != EdgeGroupType.Point)
                    return null;

                if (vert_dict == null)
                    vert_dict = EditPolyEx.Context.VertexDict;

                // Looks the vertex up by group.edges[0].p0, which for a Point group is the
                // selected vertex.
                VertexInfo vi = vert_dict.FindVertexByPos(group.edges[0].p0);
                List<SimplePolygon> polygons = new List<SimplePolygon>();
                
                for(int i=0; i<vi.tokens.Count; i++)
                {
                    SimplePolygon polygon = vi.tokens[i].polygon;
                    if (polygon.IsOpen())
                        continue;

                    polygons.Add(polygon);
                }

                for(int i=0; i<polygons.Count; i++)
                {
                    polygons_reserved_to_remove_.Add(polygons[i]);
                }
                return polygons;
            }

            /// <summary>
            /// Collects the polygons that have any group edge in either direction, each at most
            /// once per group, and reserves them. Non-Edges groups return null.
            /// </summary>
            private List<SimplePolygon> FindPolygonsAroundEdge(EdgeGroup group, HashSet<SimplePolygon> polygons_added_to_edge_group)
            {
                if (group.type != EdgeGroupType.Edges)
                    return null;

                List<SimplePolygon> polygons = new List<SimplePolygon>();

                for (int i = 0; i < group.edges.Count; i++)
                {
                    Edge edge = group.edges[i];

                    // Both directions are searched because neighbouring polygons store a shared
                    // edge with opposite winding.
                    List<SimplePolygon> polygons0 = EditPolyEx.Context.EditableMesh.FindPolygonsHavingEdge(edge);
                    List<SimplePolygon> polygons1 = EditPolyEx.Context.EditableMesh.FindPolygonsHavingEdge(edge.Clone().Invert());

                    List<SimplePolygon> polygons2 = new List<SimplePolygon>();
                    if (polygons0 != null) polygons2.AddRange(polygons0);
                    if (polygons1 != null) polygons2.AddRange(polygons1);

                    for (int j = 0; j < polygons2.Count; j++)
                    {
                        SimplePolygon polygon = polygons2[j];
                        if (!polygons_added_to_edge_group.Contains(polygon))
                        {
                            polygons.Add(polygon);
                            polygons_reserved_to_remove_.Add(polygon);
                            polygons_added_to_edge_group.Add(polygon);
                        }
                    }
                }

                return polygons;
            }

            /// <summary>
            /// Adds an Apex group for each distinct group vertex whose polygons in this group can
            /// be chained by adjacency into a ring as long as the vertex's token count. Example:
            /// all three edges of a cube corner selected gives 3 group edges and 3 tokens, so the
            /// three faces chain and the corner becomes an Apex.
            /// </summary>
            private void InitApex(EdgeGroup group, List<EdgeGroup> sorted_groups, VertexDict vert_dict = null)
            {
                // Used only as a set of visited positions; Vector3Comparer merges equivalent
                // positions, so each vertex is handled once.
                SortedDictionary<Vector3, int> atlas = new SortedDictionary<Vector3, int>(new Vector3Comparer());

                if (vert_dict == null)
                    vert_dict = EditPolyEx.Context.VertexDict;

                for (int i = 0; i < group.edges.Count; i++)
                {
                    for(int j = 0; j < 2; j++)
                    {
                        Vector3 pos = group.edges[i][j];

                        if (atlas.ContainsKey(pos))
                            continue;
                        
                        atlas.Add(pos, 0);

                        VertexInfo vi = vert_dict.FindVertexByPos(pos);

                        // Skips a vertex touched by more group edges than it has tokens.
                        int connected = group.CountEdgeContainingPos(pos);
                        if (connected > vi.tokens.Count)
                            continue;
                        
                        // A three-token vertex qualifies only when all its edges are selected.
                        // With two of three selected, 2 != 3 and the vertex is left to
                        // InitEitherPoint.
                        if (connected != vi.tokens.Count && vi.tokens.Count == 3)
                            continue;

                        // Keeps only the vertex's polygons that the edge group already reshapes.
                        List<SimplePolygon> all_polygons = new List<SimplePolygon>();
                        for (int k = 0; k < vi.tokens.Count; k++)
                        {
                            if (EditorUtil.ContainsPolygon(vi.tokens[k].polygon, group.polygons))
                            {
                                all_polygons.Add(vi.tokens[k].polygon);
                            }
                        }

                        List<SimplePolygon> polygons = new List<SimplePolygon>();
                        polygons.Add(all_polygons[0]);


                        // Grows the chain from the last polygon added, so the result lists
                        // polygons in ring order around the vertex. BevelApex depends on that
                        // order to build its cap outline.
                        bool bContinue = true;
                        while (bContinue && polygons.Count < all_polygons.Count)
                        {
                            bContinue = false;

                            SimplePolygon recent_one_added = polygons[polygons.Count - 1];
                            for (int k = 0; k < all_polygons.Count; k++)
                            {
                                if (polygons.Contains(all_polygons[k]))
                                    continue;

                                if (recent_one_added.IsAdjacent(all_polygons[k]))
                                {
                                    polygons.Add(all_polygons[k]);
                                    bContinue = true;
                                    break;
                                }
                            }
                        }

                        // A ring shorter than the token count means the selection does not
                        // surround the vertex, and no Apex group is added.
                        if (polygons.Count == vi.tokens.Count)
                        {
                            sorted_groups.Add(new EdgeGroup(new Edge(vi.pos, vi.pos), EdgeGroupType.Apex) { polygons = polygons });
                        }
                    }
                }
            }

            /// <summary>
            /// For a chain end at a vertex with more than three tokens, pairs the single group edge
            /// there with the one polygon on each side of it. BevelFixedPoint later fills the gap
            /// at that end with a polygon pinned at the vertex.
            /// </summary>
            private void InitFixedPoint(Vector3 fixed_pos, EdgeGroup group, List<EdgeGroup> sorted_groups)
            {
                List<Edge> connected = group.FindEdgeConnectedToPos(fixed_pos);
                // Needs exactly one group edge at the position.
                if (connected == null || connected.Count != 1)
                    return;
                    
                List<SimplePolygon> polygons1 = EditPolyEx.Context.EditableMesh.FindPolygonsHavingEdge(connected[0]);
                List<SimplePolygon> polygons2 = EditPolyEx.Context.EditableMesh.FindPolygonsHavingEdge(connected[0].Clone().Invert());

                // Needs exactly one polygon holding the edge in each direction.
                if (polygons1 == null || polygons1.Count != 1 ||
                    polygons2 == null || polygons2.Count != 1)
                    return;

                // Layout BevelFixedPoint reads: edges[0] is the degenerate vertex edge, edges[1]
                // the real edge, and polygons are [polygon with the edge as stored, polygon with
                // it inverted].
                EdgeGroup edgeGroup = new EdgeGroup(new Edge(fixed_pos, fixed_pos), EdgeGroupType.FixedPoint);
                edgeGroup.AddEdge(connected[0]);
                edgeGroup.polygons = new List<SimplePolygon>();
                edgeGroup.polygons.AddRange(polygons1);
                edgeGroup.polygons.AddRange(polygons2);
                sorted_groups.Add(edgeGroup);
            }

            /// <summary>
            /// For each interior vertex of the chain, finds one group polygon that holds both group
            /// edges meeting there, and collects the vertex's polygons outside the group. If both
            /// exist, it adds a MiddlePoint group whose polygon list ends with the chosen polygon.
            /// BevelMiddlePoint reads it from the last slot.
            /// </summary>
            private void InitMiddlePoint(EdgeGroup group, List<EdgeGroup> sorted_groups, VertexDict vert_dict = null)
            {
                if (vert_dict == null)
                    vert_dict = EditPolyEx.Context.VertexDict;

                SortedDictionary<Vector3, int> atlas = new SortedDictionary<Vector3, int>(new Vector3Comparer());
                for (int i = 0; i < group.edges.Count; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        Vector3 pos = group.edges[i][j];
                        // Only vertices that are neither start nor end, and each position only
                        // once.
                        if (!group.IsMiddle(pos) || atlas.ContainsKey(pos))
                            continue;

                        atlas.Add(pos, 0);
                        // The lookup uses the context's VertexDict directly, even when a different
                        // vert_dict was passed.
                        VertexInfo vi = EditPolyEx.Context.VertexDict.FindVertexByPos(pos);

                        SimplePolygon polygon = null;
                        List<SimplePolygon> polygons = new List<SimplePolygon>();
                        for (int k = 0; k < vi.tokens.Count; k++)
                        {
                            SimplePolygon anotherPolygon = vi.tokens[k].polygon;
                            // Polygons at the vertex that no group edge touches are reserved,
                            // because BevelMiddlePoint rewrites them around the vertex.
                            if (!EditorUtil.ContainsPolygon(anotherPolygon, group.polygons))
                            {
                                polygons.Add(anotherPolygon);
                                polygons_reserved_to_remove_.Add(anotherPolygon);
                                continue;
                            }

                            if (polygon != null)
                                continue;

                            // The chosen polygon needs exactly two group edges at pos, and must
                            // contain both of them in either direction.
                            List<Edge> connectedEdges = group.FindEdgeConnectedToPos(pos);
                            if (connectedEdges == null || connectedEdges.Count != 2)
                                continue;

                            bool bFound = true;
                            for (int e = 0; e < connectedEdges.Count; e++)
                            {
                                Edge edge0 = connectedEdges[e];
                                Edge edge1 = connectedEdges[e].Clone().Invert();

                                if (!anotherPolygon.ContainsEdge(edge0) && !anotherPolygon.ContainsEdge(edge1))
                                {
                                    bFound = false;
                                    break;
                                }
                            }

                            if (!bFound)
                                continue;

                            polygon = anotherPolygon;
                            continue;
                        }

                        // Without an outside polygon or a chosen polygon there is nothing to
                        // patch, and the position is skipped.
                        if (polygons.Count <= 0 || polygon == null)
                            continue;

                        polygons.Add(polygon);
                        sorted_groups.Add(new EdgeGroup(new Edge(pos, pos), EdgeGroupType.MiddlePoint) { polygons = polygons });
                    }
                }
            }

            /// <summary>
            /// Handles the ends of an open chain. A three-token end vertex gets an
            /// EitherPointOfEdge cap from its polygons outside this edge group. A vertex with more
            /// tokens goes to InitFixedPoint. Vertices with fewer than three tokens, and closed
            /// loops, produce nothing.
            /// </summary>
            private void InitEitherPoint(EdgeGroup group, List<EdgeGroup> sorted_groups, HashSet<SimplePolygon> polygons_added_to_edge_group)
            {
                List<Vector3> startPoints = group.GetStartingPositions();
                List<Vector3> endPoints = group.GetEndingPositions();

                if (startPoints == null && endPoints == null)
                    return;

                // Starts and ends are merged into one list, so both ends of a chain are treated
                // the same way.
                List<Vector3> endpoints = new List<Vector3>();
                if (startPoints != null) endpoints.AddRange(startPoints);
                if (endPoints != null) endpoints.AddRange(endPoints);

                for (int i = 0; i < endpoints.Count; i++)
                {
                    List<SimplePolygon> polygons = new List<SimplePolygon>();
                    VertexInfo vi = EditPolyEx.Context.VertexDict.FindVertexByPos(endpoints[i]);

                    if (vi.tokens.Count == 3)
                    {
                        for (int j = 0; j < vi.tokens.Count; j++)
                        {
                            if (polygons_added_to_edge_group.Contains(vi.tokens[j].polygon))
                                continue;

                            polygons.Add(vi.tokens[j].polygon);
                            polygons_reserved_to_remove_.Add(vi.tokens[j].polygon);
                        }

                        // The group is added only if some polygon at the vertex lies outside the
                        // edge group.
                        if (polygons.Count > 0)
                            sorted_groups.Add(new EdgeGroup(new Edge(vi.pos, vi.pos), EdgeGroupType.EitherPointOfEdge) { polygons = polygons });
                    }
                    else if (vi.tokens.Count > 3)
                    {
                        // Fixed bevel edge.
                        InitFixedPoint(vi.pos, group, sorted_groups);
                    }
                }
            }
        }

        /// <summary>
        /// Output of one Bevel call. padded_polygons are the new fill polygons, and
        /// originalCloneDict maps each original polygon to the reshaped clone that replaces it.
        /// </summary>
        public class BevelResult
        {
            public List<SimplePolygon> padded_polygons = new List<SimplePolygon>();
            public Dictionary<SimplePolygon, SimplePolygon> originalCloneDict = new Dictionary<SimplePolygon, SimplePolygon>();

            /// <summary>
            /// Rejects the result at the first clone that fails any check: invalid or open, an edge
            /// reversed against the original, two non-touching edges crossing in the clone's plane,
            /// or, for originals with holes, a hole leaving the outer loop or two holes
            /// intersecting. The clamp-overlap loop shrinks the width on false.
            /// </summary>
            public bool Verify()
            {
                foreach(var pair in originalCloneDict)
                {
                    SimplePolygon original = pair.Key;
                    SimplePolygon clone = pair.Value;

                    if (!clone.IsValid(false))
                        return false;

                    if (clone.IsOpen())
                        return false;

                    // Edge-by-edge direction is compared only when the edge counts match. A large
                    // width can push a vertex past its neighbour, and the reversed edge then fails
                    // IsSameDir.
                    if (original.GetEdgeCount() == clone.GetEdgeCount())
                    {
                        for (int i = 0; i < original.GetEdgeCount(); i++)
                        {
                            Edge orgEdge = original.GetPureEdge(i);
                            Edge cloneEdge = clone.GetPureEdge(i);

                            if (!orgEdge.IsSameDir(cloneEdge))
                                return false;
                        }
                    }

                    // Each edge pair is tested once (j > i), projected into the clone's plane.
                    // Pairs sharing an endpoint are skipped, since they always meet there.
                    for(int i=0; i<clone.GetEdgeCount(); i++)
                    {
                        Edge edge0 = clone.GetPureEdge(i);
                        Edge2D edge2D0 = new Edge2D(clone.Plane.ToPlaneCoord(edge0.p0), clone.Plane.ToPlaneCoord(edge0.p1));
                        for (int j = i + 1; j < clone.GetEdgeCount(); j++)
                        {
                            Edge edge1 = clone.GetPureEdge(j);

                            if (edge0.IsConnected(edge1)) continue;
                            
                            Edge2D edge2D1 = new Edge2D(clone.Plane.ToPlaneCoord(edge1.p0), clone.Plane.ToPlaneCoord(edge1.p1));
                            if (edge2D0.FindIntersection(edge2D1, out _))
                                return false;
                        }
                    }

                    // Hole checks run only when the original had holes, and use the clone's
                    // segments.
                    if(original.HasHoles())
                    {
                        SimplePolygon outerPolygon = clone.Segments.GetOutsideLoopPolygon();

                        for (int i=0; i<clone.Segments.GetHoleCount(); i++)
                        {
                            Segment hole = clone.Segments.GetHole(i);
                            if (!outerPolygon.AllVerticesIncluded(hole.vertices))
                                return false;
                        }

                        List<SimplePolygon> polygons = new List<SimplePolygon>();
                        for (int i = 0; i < clone.Segments.GetHoleCount(); i++)
                        {
                            polygons.Add(clone.Segments.GetHolePolygon(i));
                        }

                        for (int i = 0; i < polygons.Count; i++)
                        {
                            for (int j = i + 1; j < polygons.Count; j++)
                            {
                                if (SimplePolygon.IntersectionTest(polygons[i], polygons[j]) != EPolygonIntersection.None)
                                    return false;
                            }
                        }

                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Registers the two property types. BevelToolPropertiesNoValidate holds clampOverlap.
        /// </summary>
        public void OnEnable()
        {
            SetProperties(typeof(BevelToolProperties), typeof(BevelToolPropertiesNoValidate));
        }

        /// <summary>
        /// Stage is Started while the backup and compile run, and Ready once they finish. With an
        /// empty selection the tool switches away, leaving the stage at Started.
        /// </summary>
        public override void Start()
        {
            stage_ = BevelToolStage.Started;

            if (EditPolyEx.SelectedElements.Count == 0)
            {
                EditorUtil.WarningDialog("Bevel Tool : Nothing has been selected.");
                EditPolyEx.SwitchToolToDefault();
                return;
            }

            // The backup is taken before the selection is compiled or any polygon is removed, so
            // Cancel can restore the exact starting mesh.
            backupEdMesh_ = EditPolyEx.Context.EditableMesh.Clone();
            EditPolyEx.SelectedElements.Compile();
            ResetVertexBoxes();

            stage_ = BevelToolStage.Ready;
        }

        /// <summary>
        /// These mouse handlers have empty bodies and never call the base class, so mouse input
        /// does nothing while the tool is active.
        /// </summary>
        public override void OnLMBDown()
        {
        }

        public override void OnMouseDrag()
        {
        }

        public override void OnMouseMove()
        {
        }

        /// <summary>
        /// Leaving the tool in the Bevel stage keeps the current result. The mesh shelves are
        /// merged and recompiled, the same steps Done takes, but without the UV island
        /// registration.
        /// </summary>
        public override void End()
        {
            if (stage_ == BevelToolStage.Bevel)
            {
                EditPolyEx.Context.EditableMesh.MovePolygonsBetweenShelves(EDBCanvasFlags.Model, EDBCanvasFlags.Hole);
                EditPolyEx.Context.CompileAll();
            }

            stage_ = BevelToolStage.Finished;
            base.End();
        }

        /// <summary>
        /// Clears any pending after-update task. Unless a bevel is in progress, the shelves are
        /// merged, the mesh recompiled, and the stage reset to Ready, so the next property change
        /// rebuilds the groups from the restored mesh.
        /// </summary>
        public override void JobsAfterUndo()
        {
            base.JobsAfterUndo();
            EditPolyEx.taskAfterUpdate = null;

            if (stage_ != BevelToolStage.Bevel)
            {
                EditPolyEx.Context.EditableMesh.MovePolygonsBetweenShelves(EDBCanvasFlags.Model, EDBCanvasFlags.Hole);
                EditPolyEx.Context.CompileAll();
                stage_ = BevelToolStage.Ready;
            }
        }

        /// <summary>
        /// In the Bevel stage, swaps the backup taken in Start back in, clears the selection and
        /// leaves the tool. In the Ready stage it only leaves the tool.
        /// </summary>
        protected override void Cancel()
        {
            if (stage_ == BevelToolStage.Bevel)
            {
                // The backup still holds the polygons that BevelInitializer removed, so replacing
                // the mesh undoes the removal as well as the reshaping.
                EditPolyEx.Context.EditableMesh.ReplaceWith(backupEdMesh_);
                EditPolyEx.SelectedElements.Clear();
                EditPolyEx.Context.CompileAll();
                stage_ = BevelToolStage.Finished;
                EditPolyEx.SwitchToolToDefault();
                return;
            }

            if (stage_ == BevelToolStage.Ready)
                EditPolyEx.SwitchToolToDefault();
        }

        /// <summary>
        /// Keeps the bevel only in the Bevel stage. Unwrapped polygons on the Model canvas are
        /// registered with the UV island manager before the shelves are merged and the tool exits.
        /// </summary>
        protected override void Done()
        {
            if (stage_ == BevelToolStage.Bevel)
            {
                using (new CanvasReconstructor(null))
                {
                    EditPolyEx.Context.EditableMesh.Canvas = EDBCanvasFlags.Model;
                    for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); i++)
                    {
                        SimplePolygon polygon = EditPolyEx.Context.EditableMesh.GetPolygon(i);
                        if (polygon.IsUnwrapped())
                            EditPolyEx.Context.UvIslandManager.AddPolygon(polygon);
                    }
                }

                EditPolyEx.Context.EditableMesh.MovePolygonsBetweenShelves(EDBCanvasFlags.Model, EDBCanvasFlags.Hole);
                EditPolyEx.Context.CompileAll();
                stage_ = BevelToolStage.Finished;
                EditPolyEx.SwitchToolToDefault();
            }
        }

        /// <summary>
        /// The first change in the Ready stage sets up the bevel. It clears the selection, records
        /// undo before BevelInitializer removes any polygon, and forces width and prevBevelWidth_
        /// to 0, so that first pass yields only unmodified clones. Every change in the Bevel stage
        /// then rebuilds the result from sortedGroups_.
        /// </summary>
        public override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();

            if (stage_ == BevelToolStage.Ready)
            {
                SelectExtended.UnselectAll(null);
                // Recorded before Init, so undo brings back the polygons that Init removes.
                EditorUndo.RecordScene(UndoFlag.CompactScene, null, "UModeler");
                this.Properties<BevelToolProperties>().width = prevBevelWidth_ = 0.0f;
                stage_ = BevelToolStage.Bevel;

                BevelInitializer initializer = new BevelInitializer();
                // A null result, meaning nothing bevelable was selected, leaves the stage at
                // Bevel, but the block below is skipped for every later change.
                sortedGroups_ = initializer.Init();
            }

            if (stage_ == BevelToolStage.Bevel && sortedGroups_ != null)
            {
                BevelToolProperties properties = this.Properties<BevelToolProperties>();
                BevelToolPropertiesNoValidate properties1 = this.PropertiesNoValidate<BevelToolPropertiesNoValidate>();
                // The context is built anew for each attempt, so the arc and moved-vertex caches
                // in it never carry positions from another width.
                BevelContext bc = new BevelContext(properties, properties1, sortedGroups_);
                BevelResult result = null;
                // Without clamp overlap the result is always applied, even if it would fail
                // Verify.
                bool valid = !properties1.clampOverlap;

                if (properties1.clampOverlap)
                {
                    int tryCount = 0;
                    // Each pass first verifies the previous attempt, then halves toward
                    // prevBevelWidth_ and bevels again. Example: prev 0.2, requested 1.0; if 1.0
                    // fails, 0.6 is tried, then 0.4. The loop allows at most ten Bevel calls. The
                    // last result is never verified, so if no earlier one passed, valid stays
                    // false and nothing is written.
                    while (tryCount++ < 10)
                    {
                        if (result != null && (valid = result.Verify()))
                            break;

                        if (result != null)
                        {
                            properties.width = (properties.width + prevBevelWidth_) * 0.5f;
                            bc = new BevelContext(properties, properties1, sortedGroups_);
                        }

                        result = Bevel(bc);

                        // A width that has shrunk below 0.0001 snaps to 0 and counts as valid.
                        // Bevel then returns unmodified clones, so the mesh shows no bevel instead
                        // of a broken one.
                        if (properties.width < 0.0001f)
                        {
                            properties.width = 0.0f;
                            valid = true;
                            break;
                        }
                    }
                }
                else
                {
                    result = Bevel(bc);
                }

                if (valid)
                {
                    using (new CanvasReconstructor(null))
                    {
                        EditPolyEx.Context.EditableMesh.Canvas = EDBCanvasFlags.Model;
                        // The current clones and fill polygons are added right after this clear.
                        // Without it, clones from earlier property changes would stay alongside
                        // the new ones.
                        EditPolyEx.Context.EditableMesh.Clear(-1);

                        EditorUtil.RemoveNullPolygons(result.padded_polygons);
                        for (int i = 0; i < result.padded_polygons.Count; i++)
                        {
                            result.padded_polygons[i].ResetUVs();
                            EditPolyEx.Context.EditableMesh.AddPolygon(result.padded_polygons[i]);
                        }

                        // Clones keep their UVs if they are unwrapped; otherwise the UVs are reset
                        // like the new fill polygons.
                        foreach (var pair in result.originalCloneDict)
                        {
                            if (!pair.Value.IsUnwrapped())
                                pair.Value.ResetUVs();

                            EditPolyEx.Context.EditableMesh.AddPolygon(pair.Value);
                        }
                    }

                    // The new fill polygons become the selection, and their width becomes the
                    // lower bound for the next clamp loop.
                    EditPolyEx.SelectedElements.SetPolygons(result.padded_polygons);
                    EditPolyEx.Context.CompileModel(-1);
                    prevBevelWidth_ = properties.width;
                }
            }
        }

        /// <summary>
        /// Clones every group polygon once, then runs three passes over the groups in order. Edges
        /// groups move clone vertices and fill strips, recording arc points and moved positions in
        /// bc. Point and EitherPointOfEdge groups cut corners and cap them. Apex, FixedPoint and
        /// MiddlePoint groups patch around vertices already moved. The order matters because the
        /// later passes read what the earlier ones wrote into bc and into the clones.
        /// </summary>
        public static BevelResult Bevel(BevelContext bc)
        {
            BevelResult result = new BevelResult();
            for (int i = 0; i < bc.sorted_groups.Count; i++)
            {
                List<SimplePolygon> polygons = bc.sorted_groups[i].polygons;

                for (int j = 0; j < polygons.Count; j++)
                {
                    // A polygon shared by several groups gets one clone, and every pass reshapes
                    // that same clone.
                    if (result.originalCloneDict.ContainsKey(polygons[j])) continue;

                    result.originalCloneDict.Add(polygons[j], polygons[j].Clone());
                }
            }

            // With clamp overlap, a near-zero width returns only untouched clones. Without it, the
            // passes run even at width 0.
            if(bc.clamp_overlap)
            {
                if (bc.width < 0.0001f)
                    return result;
            }

            for (int i = 0; i < bc.sorted_groups.Count; i++)
            {
                EdgeGroup group = bc.sorted_groups[i];
                if (group.type != EdgeGroupType.Edges)
                    continue;

                List<SimplePolygon> padded_polygons = BevelEdges(group, result.originalCloneDict, bc);
                if (padded_polygons != null)
                    result.padded_polygons.AddRange(padded_polygons);
            }

            for (int i = 0; i < bc.sorted_groups.Count; i++)
            {
                EdgeGroup group = bc.sorted_groups[i];
                List<SimplePolygon> polygons = group.polygons;

                if (group.type == EdgeGroupType.Point || group.type == EdgeGroupType.EitherPointOfEdge)
                {
                    // The vertex being cut is p0 of the group's degenerate edge.
                    Vector3 pos0 = group.edges[0].p0;
                    SimplePolygon polygon = new SimplePolygon();

                    for (int j = 0; j < polygons.Count; j++)
                    {
                        // Each polygon around the vertex has its corner cut and returns its cut
                        // edge. Polygons without exactly two edges at the vertex return null and
                        // are skipped.
                        Edge edge = BevelVertex(polygons[j], result.originalCloneDict, pos0, (group.type == EdgeGroupType.EitherPointOfEdge), bc);
                        if (edge == null)
                            continue;

                        polygon.AddEdge(edge);
                        continue;
                    }

                    // The cut edges form the cap only if they close into a loop with a computable
                    // plane. The cap is inverted before being added.
                    if (!polygon.IsOpen())
                    {
                        polygon.Plane = polygon.GetComputedPlane();
                        if (polygon.Plane != null)
                            result.padded_polygons.Add(polygon.Invert());
                    }
                }
            }

            for (int i = 0; i < bc.sorted_groups.Count; i++)
            {
                EdgeGroup group = bc.sorted_groups[i];
                if (group.type == EdgeGroupType.Apex)
                {
                    List<SimplePolygon> padded_polygons = BevelApex(group, result.originalCloneDict, bc);
                    if (padded_polygons != null)
                        result.padded_polygons.AddRange(padded_polygons);
                }
                else if (group.type == EdgeGroupType.FixedPoint)
                {
                    SimplePolygon padded_polygon = BevelFixedPoint(group, result.originalCloneDict, bc);
                    if (padded_polygon != null)
                        result.padded_polygons.Add(padded_polygon);
                }
                else if (group.type == EdgeGroupType.MiddlePoint)
                {
                    List<SimplePolygon> padded_polygons = BevelMiddlePoint(group, result.originalCloneDict, bc);
                    if (padded_polygons != null)
                        result.padded_polygons.AddRange(padded_polygons);
                }
            }

            return result;
        }

        /// <summary>
        /// For each polygon outside the group at a middle vertex, slides the clone's two edge ends
        /// at the vertex by width along their edges and joins them. It also adds a triangle from
        /// the two new ends to the vertex's moved position in the chosen polygon. Returns null when
        /// no triangle is valid.
        /// </summary>
        static List<SimplePolygon> BevelMiddlePoint(
            EdgeGroup group, 
            Dictionary<SimplePolygon, SimplePolygon> originalCloneDict,
            BevelContext bc)
        {
            // The chosen polygon is last by construction in InitMiddlePoint. Its clone already has
            // the vertex moved by BevelEdges.
            SimplePolygon  orgPolygon = group.polygons[group.polygons.Count - 1];
            SimplePolygon  newPolygon = originalCloneDict[orgPolygon];

            Vector3 fixedPos = group.edges[0].p0;
            // Clones keep the original vertex order, so the original's index finds the moved
            // vertex in the clone.
            int fixedPosIdx = orgPolygon.FindVertexIndex(fixedPos);
            Vector3 newPos = newPolygon.GetVertex(fixedPosIdx).pos;

            List<SimplePolygon> addedPolygons = new List<SimplePolygon>();
            for (int i = 0; i < group.polygons.Count - 1; i++)
            {
                SimplePolygon orgPolygon0 = group.polygons[i];
                SimplePolygon newPolygon0 = originalCloneDict[orgPolygon0];

                // Matches against fixedPos, which works only because this outside clone was not
                // moved at that vertex.
                List<Edge> connectedEdges = newPolygon0.FindEdgesConnectedToPos(fixedPos);
                List<Edge> newEdges = new List<Edge>();

                Edge added = new Edge();

                // All edges at the vertex are removed first and re-added after being shortened, so
                // the clone never holds the old and new edges together.
                for (int j = 0; j < connectedEdges.Count; j++)
                {
                    newPolygon0.RemoveEdge(connectedEdges[j]);
                }

                for (int j = 0; j < connectedEdges.Count; j++)
                {
                    Edge orgEdge = connectedEdges[j].Clone();

                    for (int k = 0; k < 2; k++)
                    {
                        if (Comparer.IsEquivalent(connectedEdges[j][k], fixedPos))
                        {
                            // Moves the vertex end toward the edge's other end by width. Example:
                            // vertex at (0,0,0), other end (2,0,0), width 0.5 gives (0.5,0,0).
                            orgEdge[k] += (connectedEdges[j][1 - k] - connectedEdges[j][k]).normalized * bc.width;
                            // A moved p0 becomes added.p1, and a moved p1 becomes added.p0. The
                            // joining edge therefore runs from the incoming edge's new end to the
                            // outgoing edge's new end, following the polygon's winding.
                            added[1 - k] = orgEdge[k];
                            break;
                        }
                    }

                    newEdges.Add(orgEdge);
                }

                // The joining edge closes the gap left by the shortened edges.
                newEdges.Add(added);
                for (int j = 0; j < newEdges.Count; j++)
                {
                    newPolygon0.AddEdge(newEdges[j]);
                }

                SimplePolygon addedOne = EditorUtil.MakeTrianglePolygon(newPos, added.p1, added.p0);

                if (addedOne.IsValid(false) && !addedOne.IsOpen())
                {
                    // The triangle is flipped if needed so it faces the same way as the polygon it
                    // sits beside.
                    if (!orgPolygon0.Plane.IsTowardSameDirection(addedOne.Plane))
                        addedOne.Invert();

                    addedPolygons.Add(addedOne);
                }
            }

            if (addedPolygons.Count == 0)
                return null;

            return addedPolygons;
        }

        /// <summary>
        /// Builds one polygon starting at the unmoved vertex and continuing along the two moved
        /// copies of it in the faces on either side of the group edge. It uses the cached arc
        /// between them when one exists, so the patch follows a rounded strip's profile.
        /// </summary>
        static SimplePolygon BevelFixedPoint(
            EdgeGroup group,
            Dictionary<SimplePolygon, SimplePolygon> originalCloneDict,
            BevelContext bc)
        {
            Vector3 fixedPos = group.edges[0].p0;
            int fixedPosIdx0 = group.polygons[0].FindVertexIndex(fixedPos);
            int fixedPosIdx1 = group.polygons[1].FindVertexIndex(fixedPos);

            SimplePolygon clonePolygon0 = originalCloneDict[group.polygons[0]];
            SimplePolygon clonePolygon1 = originalCloneDict[group.polygons[1]];

            // The group edge may be stored in either direction in the first polygon.
            int edgeIdx = group.polygons[0].FindEdgeIndex(group.edges[1]);
            if (edgeIdx == -1)
                edgeIdx = group.polygons[0].FindEdgeIndex(group.edges[1].Clone().Invert());

            Vector3 newPos0 = clonePolygon0.GetVertex(fixedPosIdx0).pos;
            Vector3 newPos1 = clonePolygon1.GetVertex(fixedPosIdx1).pos;

            Edge edge = group.polygons[0].GetPureEdge(edgeIdx);

            // The new edge's direction follows whether the first polygon's edge starts at the
            // vertex, so cached arc points come back in matching order.
            Edge newEdge = Comparer.IsEquivalent(edge.p0, fixedPos) ? new Edge(newPos1, newPos0) : new Edge(newPos0, newPos1);

            List<Vector3> vectors = new List<Vector3>();
            vectors.Add(fixedPos);
            // EdgeSegmentedPair.Find also matches the reversed edge and returns its points
            // reversed.
            List<Vector3> segmented = bc.edge_segmented_pair.Find(newEdge);
            if (segmented != null)
            {
                for (int i = 0; i < segmented.Count; i++)
                {
                    vectors.Add(segmented[i]);
                }
            }
            else
            {
                vectors.Add(newEdge.p0);
                vectors.Add(newEdge.p1);
            }

            // The plane argument is null here, unlike the Apex cap whose plane is computed.
            SimplePolygon newPolygon = new SimplePolygon(vectors, null, false, EPolygonFlag.None);
            return newPolygon;
        }
        /// <summary>
        /// Caps each Apex vertex with a polygon through the distinct moved copies of it, taken from
        /// the clones in ring order. Caps with fewer than three distinct positions or no computable
        /// plane are skipped.
        /// </summary>
        static List<SimplePolygon> BevelApex(
            EdgeGroup edge_group, 
            Dictionary<SimplePolygon, SimplePolygon> originalCloneDict,
            BevelContext bc)
        {
            List<SimplePolygon> padded_polygons = new List<SimplePolygon>();
            for (int i = 0; i < edge_group.edges.Count; i++)
            {
                Vector3 apexPos = edge_group.edges[i].p0;

                List<SimplePolygon> polygons = edge_group.polygons;

                List<Vector3> vectors = new List<Vector3>();
                for (int j = 0; j < polygons.Count; j++)
                {
                    // The original's vertex index is reused on its clone, whose order BevelEdges
                    // preserved.
                    int vtxIdx = polygons[j].FindVertexIndex(apexPos);
                    Vector3 newPos = originalCloneDict[polygons[j]].GetVertex(vtxIdx).pos;
                    if (!EditorUtil.ContainsPos(newPos, vectors))
                        vectors.Add(newPos);
                }

                // Positions are deduplicated, so two faces that moved the vertex to the same spot
                // count once.
                if (vectors.Count < 3)
                    continue;

                SimplePolygon padded_polygon = new SimplePolygon(vectors, null, false, EPolygonFlag.None);
                padded_polygon.Plane = padded_polygon.GetComputedPlane();
                if (padded_polygon.Plane == null)
                    continue;
                

                // The cap is flipped to face the same way as the first ring polygon.
                if (!polygons[0].Plane.IsTowardSameDirection(padded_polygon.Plane))
                    padded_polygon.Invert();

                padded_polygons.Add(padded_polygon);
            }

            if (padded_polygons.Count == 0)
                return null;

            return padded_polygons;
        }
        /// <summary>
        /// Cuts the corner at pos from one clone polygon and returns the cut edge. Both clone edges
        /// at pos are shortened toward their far ends, or snapped to positions cached by
        /// BevelEdges, and the cut between the new ends is added as a straight edge, a cached arc,
        /// or a new arc. Example: edges to (1,0,0) and (0,1,0), width 0.25 gives ends (0.25,0,0)
        /// and (0,0.25,0).
        /// </summary>
        static Edge BevelVertex(
            SimplePolygon polygon, 
            Dictionary<SimplePolygon, SimplePolygon> originalCloneDict, 
            Vector3 pos, 
            bool connected_to_edge, 
            BevelContext bc)
        {
            SimplePolygon padded_polygon = originalCloneDict[polygon];

            // Returns null unless exactly two edges meet at pos.
            List<Edge> connected = padded_polygon.FindEdgesConnectedToPos(pos);
            if (connected == null || connected.Count != 2)
                return null;

            Edge result = new Edge();
            for (int i=0; i<connected.Count; i++)
            {
                Edge edge = connected[i];
                // The edge is removed before it is shortened and added back afterwards.
                padded_polygon.RemoveEdge(edge);

                for(int j=0; j<2; j++)
                {
                    if (!Comparer.IsEquivalent(pos, edge[j]))
                        continue;

                    // Expanding vertex to vertices passed by edges connected to the vertex
                    List<Vector3> extended_vertices = bc.vertex_extended_vertices_pair.Find(edge[j]);

                    float Factor = 1f;
                    Edge edge1 = edge.Clone().Invert();
                    // For caps at a chain end, the direction flips when some original polygon that
                    // holds this edge reversed is reflex at pos.
                    if (connected_to_edge)
                    {
                        foreach (KeyValuePair<SimplePolygon, SimplePolygon> pair in originalCloneDict)
                        {
                            SimplePolygon polygon0 = pair.Key;

                                if (!polygon0.ContainsEdge(edge1))
                                    continue;

                                if (IsReflex(polygon0.FindVertexIndex(pos), polygon0))
                                {
                                    Factor = -1f;
                                    break;
                                }
                        }
                    }

                    // Points from pos toward the edge's other end, flipped by Factor.
                    Vector3 dir = Factor * (edge[1 - j] - edge[j]).normalized;

                    // With exactly two cached moved positions, the one more closely aligned with
                    // dir is taken. This keeps the cap on the same points as the neighbouring
                    // strip.
                    if (extended_vertices != null && extended_vertices.Count == 2)
                    {
                        if (Vector3.Dot(dir, (extended_vertices[j] - edge[j]).normalized) >
                            Vector3.Dot(dir, (extended_vertices[1 - j] - edge[j]).normalized))
                        {
                            edge[j] = extended_vertices[j];
                        }
                        else
                        {
                            edge[j] = extended_vertices[1 - j];
                        }
                    }
                    else
                    {
                        edge[j] += dir * bc.width;
                    }

                    // As in BevelMiddlePoint, a moved p0 fills result.p1, so the cut runs along
                    // the polygon's winding.
                    result[1 - j] = edge[j];
                    break;
                }

                // An edge shortened to nothing, where width equals its length, is not added back.
                if (!edge.IsPoint())
                    padded_polygon.AddEdge(edge);
            }

            if (!result.IsPoint())
            {
                // Reusing the strip's arc points keeps the cap's boundary identical to the
                // adjacent rounded strip.
                List<Vector3> segmented = bc.edge_segmented_pair.Find(result);
                if (segmented != null)
                {
                    for (int j = 0; j < segmented.Count - 1; j++)
                    {
                        padded_polygon.AddEdge(new Edge(segmented[j], segmented[j + 1]));
                    }
                }
                else if (bc.segments >= 2 && connected.Count == 2)
                {
                    // The arc is built in the clone's 2D plane coordinates and mapped back to 3D.
                    Edge2D edge2D = new Edge2D(padded_polygon.Plane.ToPlaneCoord(result.p0), padded_polygon.Plane.ToPlaneCoord(result.p1));
                    Line2D line2D = new Line2D(edge2D);
                    Vector2 pos2 = padded_polygon.Plane.ToPlaneCoord(pos);
                    // pos3 is pos2 moved along the line's normal by twice its distance to the cut
                    // line. The profile then places the arc's control point on the segment from
                    // pos2 (profile near 1) to pos3 (profile near 0).
                    Vector2 pos3 = pos2 - line2D.normal * line2D.Distance(pos2) * 2;
                    List<Vector2> arc;

                    // A profile snapped to 0.5 gives a single straight cut.
                    if (!Comparer.IsEquivalent(bc.clamped_profile, 0.5f))
                    {
                        if (MathUtil.CreateArc(edge2D, pos2 + (pos3 - pos2) * (1f - bc.clamped_profile), bc.segments, out arc, out _))
                        {
                            for (int j = 0; j < arc.Count - 1; j++)
                            {
                                Vector3 p3 = padded_polygon.Plane.FromPlaneCoord(arc[j]);
                                Vector3 p4 = padded_polygon.Plane.FromPlaneCoord(arc[j + 1]);

                                padded_polygon.AddEdge(new Edge(p3, p4));
                            }
                        }
                        else
                            padded_polygon.AddEdge(result);
                    }
                    else
                        padded_polygon.AddEdge(result);
                }
                else
                    padded_polygon.AddEdge(result);
            }

            return result;
        }

        /// <summary>
        /// For each clone touched by the group, moves the vertices along the group edges inward by
        /// width and records the moves in bc. Every group edge shared by two such polygons becomes
        /// a strip between the two moved copies of the edge, either flat, split into arc rows, or
        /// split into linear rows. Returns the strip polygons, or null if there are none.
        /// </summary>
        static List<SimplePolygon> BevelEdges(
            EdgeGroup edge_group, 
            Dictionary<SimplePolygon, SimplePolygon> originalCloneDict,
            BevelContext bc)
        {
            // Records which original polygon holds each group edge in its own direction. An edge
            // and its reverse are separate keys here, which is how the fill loop finds the two
            // faces of a shared edge.
            SortedDictionary<Edge, SimplePolygon> group_edge_to_original_polygon = 
                new SortedDictionary<Edge, SimplePolygon>(new EdgeComparer());

            foreach (var pair in originalCloneDict)
            {
                SimplePolygon polygon = pair.Key;
                SimplePolygon padded_polygon = pair.Value;

                // Holds only the group edges this polygon contains, in the polygon's own
                // direction, each once.
                EdgeGroup polygon_edge_group = new EdgeGroup();
                for(int i=0; i<edge_group.edges.Count; i++)
                { 
                     Edge edge = edge_group.edges[i];
                    Edge edge1 = edge_group.edges[i].Clone().Invert();

                    bool bContain0 = polygon.ContainsEdge(edge);
                    bool bContain1 = polygon.ContainsEdge(edge1);

                    if((bContain0 || bContain1) && 
                        (!EditorUtil.ContainsEdge(edge, polygon_edge_group.edges) && !EditorUtil.ContainsEdge(edge1, polygon_edge_group.edges)))
                    {
                        if (bContain0)
                            polygon_edge_group.edges.Add(edge);
                        else
                            polygon_edge_group.edges.Add(edge1);
                    }
                }
                if (polygon_edge_group.edges.Count == 0)
                    continue;

                for (int i = 0; i < polygon_edge_group.edges.Count; i++)
                {
                    // A later polygon with the same directed edge overwrites the earlier entry.
                    group_edge_to_original_polygon[polygon_edge_group.edges[i]] = polygon;
                }

                // One ordered vertex walk per chain in this polygon. Open chains have ends handled
                // separately from interior vertices.
                List<List<Vector3>> connected_set = polygon_edge_group.CalculateConnectedVerticesSet();
                for (int i = 0; connected_set != null && i < connected_set.Count; i++)
                {
                    List<Vector3> pos_set = connected_set[i];
                    for (int j = 0; j < pos_set.Count; j++)
                    {
                        Vector3 pos = pos_set[j];

                        // A reflex corner flips the offset direction, so the move still heads into
                        // the polygon.
                        int idx = polygon.FindVertexIndex(pos);
                        float factor = 1;
                        if (IsReflex(idx, polygon)) 
                            factor = -1;

                        Edge edge;
                        // End vertices of an open chain never reach the bisector code below. At
                        // the last vertex this edge serves only to recognise the chain's own edge
                        // among those sharing pos.
                        if (polygon_edge_group.IsOpen() && j == pos_set.Count - 1)
                        {
                            edge = new Edge(pos, pos_set[j - 1]);
                        }
                        else
                        {
                            edge = new Edge(pos, pos_set[(j + 1) % pos_set.Count]);
                        }

                        Edge edge1 = edge.Clone().Invert();

                        // At an open chain's end, the vertex slides along the polygon's other edge
                        // at that vertex, away from the vertex, instead of moving along a
                        // bisector.
                        if (polygon_edge_group.IsOpen())
                        {
                            if (j == 0 || j == pos_set.Count - 1)
                            {
                                // Start or end of polygon edge group
                                List<Edge> connected = polygon.FindEdgesSharingPos(pos);
                                for(int k=0; k < connected.Count; k++)
                                {
                                    // The chain's own edge, in either direction, is not the one to
                                    // slide along.
                                    if (connected[k].IsEquivalent(edge) || connected[k].IsEquivalent(edge1))
                                        continue;

                                    // The first non-chain edge found decides the direction, and
                                    // the loop stops after it.
                                    if (Comparer.IsEquivalent(pos, connected[k].p0))
                                    {
                                        Vector3 dir = factor * (connected[k].GetDir()).normalized;
                                        List<Vector3> positioned_vertices = bc.vertex_extended_vertices_pair.Find(pos);
                                        if (positioned_vertices != null)
                                        {
                                            bool found = false;
                                            for(int n = 0; n < positioned_vertices.Count; n++)
                                            {
                                                // A moved position cached by an earlier polygon
                                                // within about 25 degrees of dir (dot > 0.9) is
                                                // reused instead of moving again. This makes faces
                                                // that share the end vertex land on the same point.
                                                if (Vector3.Dot(dir, (positioned_vertices[n]-pos).normalized) > 0.9f)
                                                {
                                                    pos = positioned_vertices[n];
                                                    found = true;
                                                    break;
                                                }
                                            }
                                            if (found) break;
                                        }

                                        pos += dir * bc.width;
                                        break;
                                    }
                                    else if (Comparer.IsEquivalent(pos, connected[k].p1))
                                    {
                                        // When the edge ends at pos, its reverse is used so the
                                        // slide still heads away from pos.
                                        Vector3 dir0 = connected[k].Clone().Invert().GetDir().normalized;
                                        Vector3 dir1 = factor * dir0;
                                        List<Vector3>positioned_vertices = bc.vertex_extended_vertices_pair.Find(pos);
                                        if (positioned_vertices != null)
                                        {
                                            bool found = false;
                                            for (int n = 0; n < positioned_vertices.Count; n++)
                                            {
                                                if (Vector3.Dot(dir1, (positioned_vertices[n] - pos).normalized) > 0.9f)
                                                {
                                                    pos = positioned_vertices[n];
                                                    found = true;
                                                    break;
                                                }
                                            }
                                            if (found) break;
                                        }

                                        pos += dir1 * bc.width;
                                        break;
                                    }
                                }
                                // Keyed by the original position, so later polygons and
                                // BevelVertex can find where this vertex went.
                                bc.vertex_extended_vertices_pair.Add(pos_set[j], pos);

                                padded_polygon.SetPos(idx, pos);
                                continue;
                            }
                        }
                        // prev_pos is the previous vertex in the loop, wrapping around. For j = 0
                        // in a closed loop of 4 it is pos_set[3].
                        Vector3 prev_pos = pos_set[(j - 1 + pos_set.Count) % pos_set.Count];
                        Vector3 dir3 = new Edge(pos, prev_pos).GetDir().normalized;
                        // dir4 is the bisector of the directions toward the previous and next
                        // vertices.
                        Vector3 dir4 = (dir3 + edge.GetDir().normalized).normalized;

                        dir3 = edge.GetDir().normalized;
                        float theta = Mathf.Acos(Vector3.Dot(dir3, dir4));
                        // theta is half the corner angle, and dividing width by sin(theta) keeps
                        // both adjacent edges exactly width away. Example: directions (1,0,0) and
                        // (0,1,0) give bisector (0.707,0.707,0) and theta 45°; width 0.1 moves
                        // 0.1414, an offset of (0.1,0.1,0).
                        pos += factor * dir4 * (bc.width / Mathf.Sin(theta));
                        padded_polygon.SetPos(idx, pos);
                    }
                }
            }

            List<SimplePolygon> padded_polygons = new List<SimplePolygon>();

            // Marks both directions of an edge once its strip is built, so the reverse key does
            // not build it again.
            SortedDictionary<Edge, int> filled = new SortedDictionary<Edge, int>(new EdgeComparer());

            foreach (var pair in group_edge_to_original_polygon)
            {
                Edge edge = pair.Key;
                Edge edge1 = edge.Clone().Invert();

                if (filled.ContainsKey(edge) || filled.ContainsKey(edge1))
                    continue;

                // Only edges held by two polygons in opposite directions get a strip; edges on one
                // face alone do not.
                if (!group_edge_to_original_polygon.ContainsKey(edge1))
                    continue;

                filled.Add(edge, 0);
                filled.Add(edge1, 0);
                // The clone's edge at the original's edge index is the moved copy of the shared
                // edge. It is inverted so the two copies face each other for filling.
                SimplePolygon[] polygons = { pair.Value, group_edge_to_original_polygon[edge1] };
                Edge[] filled_edges = new Edge[2];
                for (int i = 0; i < 2; i++)
                {
                    int idx = polygons[i].FindEdgeIndex(edge);
                    if (idx == -1)
                    {
                        idx = polygons[i].FindEdgeIndex(edge.Clone().Invert());
                    }
                    filled_edges[i] = originalCloneDict[polygons[i]].GetPureEdge(idx).Invert();
                }

                // The flat strip spanning both moved edges. Its plane is reused for the linear
                // rows below.
                SimplePolygon center_polygon = FillTool.FillBetweenTwoEdges(filled_edges[0], filled_edges[1]);
                // The two short sides of the strip, joining matching ends of the two moved edges.
                Edge[] filling_edges = {
                    new Edge(filled_edges[0].p0, filled_edges[1].p1),
                    new Edge(filled_edges[0].p1, filled_edges[1].p0)
                };

                // One segment keeps the flat strip.
                if (bc.segments <= 1)
                {
                    padded_polygons.Add(center_polygon);
                }
                else
                {
                    List<Vector3>[] segmentLists = new List<Vector3>[2];
                    // Arcs are built only when the profile is not 0.5. At 0.5 both lists stay
                    // null, and the linear split below is used.
                    for (int i = 0; bc.clamped_profile != 0.5f && i < 2; i++)
                    {
                        segmentLists[i] = new List<Vector3>();

                        // The original vertex at this side of the shared edge is the corner the
                        // arc bends toward. The arc lies in the plane through it and the side
                        // edge.
                        Vector3 passedVertexPos = edge[1 - i];
                        PlaneEx plane = new PlaneEx(passedVertexPos, filling_edges[i].p0, filling_edges[i].p1);
                        List<Vector2> arc;

                        Edge2D edge2D = new Edge2D(plane.ToPlaneCoord(filling_edges[i].p0), plane.ToPlaneCoord(filling_edges[i].p1));
                        Line2D line2D = new Line2D(edge2D);

                        Vector2 pos2 = plane.ToPlaneCoord(passedVertexPos);
                        Vector2 pos3 = pos2 - line2D.normal * line2D.Distance(pos2) * 2;

                        if (MathUtil.CreateArc(edge2D, pos2 + (pos3 - pos2) * (1f - bc.clamped_profile), bc.segments, out arc, out _))
                        {
                            for (int j = 0; j < arc.Count; j++)
                                segmentLists[i].Add(plane.FromPlaneCoord(arc[j]));

                            // Cached under the side edge so caps from BevelVertex and
                            // BevelFixedPoint reuse the same points. EdgeSegmentedPair keeps the
                            // first list stored for an edge.
                            bc.edge_segmented_pair.Add(filling_edges[i], segmentLists[i]);
                        }
                        else
                            segmentLists[i] = null;
                    }

                    // Rows are built only if both arcs exist. Row i joins points i and i+1 of each
                    // arc, which assumes each arc has segments + 1 points.
                    if (segmentLists[0] != null && segmentLists[1] != null)
                    {
                        for (int i = 0; i < bc.segments; i++)
                        {
                            List<Vector3> vectors = new List<Vector3>();
                            vectors.AddRange(new Vector3[] 
                            {   segmentLists[0][i],
                                segmentLists[1][i],
                                segmentLists[1][i + 1],
                                segmentLists[0][i + 1]  });

                            // Rows that collapse to fewer than three distinct points are dropped.
                            EditorUtil.RemoveDuplicatedPositions(vectors);
                            if (vectors.Count < 3)
                                continue;
                              
                            padded_polygons.Add(new SimplePolygon(vectors, null, false, EPolygonFlag.None));
                        }
                    }
                    else
                    {
                        // Linear split into equal rows. Example: segments 4 gives rows at
                        // fractions 0–0.25, 0.25–0.5, 0.5–0.75 and 0.75–1 along both side edges.
                        for (int i = 0; i < bc.segments; i++)
                        {
                            float x = (float)i / bc.segments;
                            float y = (float)(i + 1) / bc.segments;
                            List<Vector3> vectors = new List<Vector3>();
                            vectors.AddRange(
                                new Vector3[] { filling_edges[0].p0 + (filling_edges[0].p1 - filling_edges[0].p0) * x,
                                filling_edges[1].p0 + (filling_edges[1].p1 - filling_edges[1].p0) * x,
                                filling_edges[1].p0 + (filling_edges[1].p1 - filling_edges[1].p0) * y,
                                filling_edges[0].p0 + (filling_edges[0].p1 - filling_edges[0].p0) * y });

                            EditorUtil.RemoveDuplicatedPositions(vectors);
                            if (vectors.Count < 3)
                                continue;

                            // Linear rows take the flat strip's plane, so they are skipped when
                            // FillBetweenTwoEdges returned null.
                            if(center_polygon != null)
                                padded_polygons.Add(new SimplePolygon(vectors, center_polygon.Plane, false, EPolygonFlag.None));
                        }
                    }
                }

                continue;
            }

            if (padded_polygons.Count == 0)
                return null;

            return padded_polygons;
        }

        /// <summary>
        /// Returns false unless exactly two edges touch the vertex. Otherwise it orders them so
        /// edge0 ends where edge1 starts. It then reports reflex when the cross product of the
        /// direction toward the previous vertex and the direction toward the next vertex points
        /// along the polygon's plane normal.
        /// </summary>
        static bool IsReflex(int vtx_idx, SimplePolygon polygon)
        {
            List<IndexPair> indexPairs = polygon.FindEdgesWithVertexIndex(vtx_idx);
            if (indexPairs == null || indexPairs.Count != 2)
                return false;

            Edge edge0 = new Edge(polygon.GetVertex(indexPairs[0].I0).pos, polygon.GetVertex(indexPairs[0].I1).pos);
            Edge edge1 = new Edge(polygon.GetVertex(indexPairs[1].I0).pos, polygon.GetVertex(indexPairs[1].I1).pos);
            // After this swap, edge0 arrives at the vertex and edge1 leaves it.
            if (Comparer.IsEquivalent(edge1.p1, edge0.p0))
            {
                Edge temp = edge0;
                edge0 = edge1;
                edge1 = temp;
            }

            return Vector3.Dot(Vector3.Cross((edge0.p0 - edge0.p1).normalized, (edge1.p1 - edge1.p0).normalized), polygon.Plane.Normal) > 0;
        }

        /*
        * Segmented positions pair that are made from edges 
        * You can find to get segmented pair that are made by old edge
        */
        public class EdgeSegmentedPair
        {
            /// <summary>
            /// Keys compare through EdgeComparer, so a direction-insensitive lookup has to try the
            /// reversed edge too, as Add and Find do.
            /// </summary>
            SortedDictionary<Edge, List<Vector3>> edge_to_segmented_pair_ = 
                new SortedDictionary<Edge, List<Vector3>>(new EdgeComparer());

            /// <summary>
            /// The first list stored for an edge, in either direction, wins. Later adds are
            /// ignored.
            /// </summary>
            public void Add(Edge edge, List<Vector3> segmented)
            {
                if (edge_to_segmented_pair_.ContainsKey(edge) || edge_to_segmented_pair_.ContainsKey(edge.Clone().Invert()))
                    return;
                
                edge_to_segmented_pair_.Add(edge, segmented);
            }
            /// <summary>
            /// Returns the stored list itself for an exact-direction match, and a reversed copy for
            /// the opposite direction. Example: stored A→B as [A,m,B]; Find(B→A) gives [B,m,A].
            /// Returns null when neither matches.
            /// </summary>
            public List<Vector3> Find(Edge edge)
            {
                List<Vector3> segmented;
                if (edge_to_segmented_pair_.TryGetValue(edge, out segmented))
                    return segmented;

                Edge edge1 = edge.Clone().Invert();
                if (edge_to_segmented_pair_.TryGetValue(edge1, out segmented))
                {
                    List<Vector3> invertSegmented = new List<Vector3>();
                    for(int i=0; i<segmented.Count; i++)
                    {
                        invertSegmented.Add(segmented[segmented.Count - i - 1]);
                    }

                    return invertSegmented;
                }
                return null;
            }
        }

        /*
         * Extended verticies set of a specific vertex
         * When you bevel edges, extended vertices are created according to Bevel width and the profile angle.
         * Some times, edge connected to the extended vertex might be out of polygon plane.
         * That's because adding of extended vertex doesn't make new edge directed to vertex with profile angle.
         * So extended vertices pair has the set that is extended vertices of vertex
         * So that you can find the most closest extended vertex with edge direction.
         */
        public class VertexExtendedVerticesPair
        {
            /// <summary>
            /// Original vertex position, merged by Vector3Comparer, mapped to the distinct
            /// positions it was moved to.
            /// </summary>
            SortedDictionary<Vector3, List<Vector3>> vertex_to_vertices_pair_ =
               new SortedDictionary<Vector3, List<Vector3>>(new Vector3Comparer());
            /// <summary>
            /// Creates the list on first use and skips positions equivalent to one already stored.
            /// </summary>
            public void Add(Vector3 pos0, Vector3 pos1)
            {
                if (!vertex_to_vertices_pair_.TryGetValue(pos0, out List<Vector3> value))
                {
                    vertex_to_vertices_pair_.Add(pos0, new List<Vector3>());
                    value = vertex_to_vertices_pair_[pos0];
                }
                for (int i = 0; i < value.Count; i++)
                {
                    if (Comparer.IsEquivalent(value[i], pos1))
                        return;
                }

                value.Add(pos1);
            }
            /// <summary>
            /// Returns null for a position that was never moved.
            /// </summary>
            public List<Vector3> Find(Vector3 pos)
            {
                vertex_to_vertices_pair_.TryGetValue(pos, out List<Vector3> value);
                return value;
            }
        }
        /// <summary>
        /// Settings and per-run caches for one Bevel call. BevelEdges fills the two caches and the
        /// vertex passes read them, so a new context is made for every attempt.
        /// </summary>
        public class BevelContext 
        {
            public float width;
            public int segments;
            public float profile;

            public bool clamp_overlap;

            public List<EdgeGroup> sorted_groups;
            public EdgeSegmentedPair edge_segmented_pair = new EdgeSegmentedPair();
            public VertexExtendedVerticesPair vertex_extended_vertices_pair = new VertexExtendedVerticesPair();

            public BevelContext() { }
            public BevelContext(  
                BevelToolProperties properties,  
                BevelToolPropertiesNoValidate properties1,
                List<EdgeGroup> _sorted_group)
            {
                width = properties.width;
                segments = properties.segments;
                profile = properties.profile;
                // Clamp overlap is false when no NoValidate properties are given.
                clamp_overlap = (properties1 != null && properties1.clampOverlap);

                sorted_groups = _sorted_group;
            }

            /// <summary>
            /// Keeps the profile in [0.01, 0.99] and snaps values within 0.01 of 0.5 to exactly
            /// 0.5, which selects straight rows instead of arcs. Examples: 0 gives 0.01, 0.495
            /// gives 0.5, and 0.7 stays 0.7.
            /// </summary>
            public float clamped_profile
            {
                get 
                { 
                    float value = Mathf.Clamp(profile, 0.01f, 0.99f);
                    if (Mathf.Abs(value - 0.5f) < 0.01f)
                        value = 0.5f;

                    return value;
                }
            }
        }
    }
}
