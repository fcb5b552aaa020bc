/*
 * Builds the faces an extrusion would produce, without editing the caller's mesh. The constructor
 * stores a clone of the selected polygon, builds a private EditableMesh from the candidate
 * polygons, and takes the extrusion direction from the clone's normal. Setting Height drops the
 * cached cap and side faces; GetCapPolygon and GetSidePolygons rebuild both together through
 * UpdatePolygons on their next call. Edges passed to SetExcludedEdges get no side face. A side
 * face may be projected onto a perpendicular neighbour found in the private mesh, so it lies flush
 * with that face.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    // Caution
    // This is pure C# script not ScriptableObject nor MonoBehaviour.
    //
    // This class provides functions to calculate selected polygons' push-pull polygons
    // interactively.
    // But it doesn't affect the selected polygons and EditableMesh.
    //
    // Using this class outside is to prepare candidate polygons
    // which are expected to be changed later by EditableMesh.
    //
    // get Cap Polygon is common to push and pull
    // candidate polygons = cap polygons + side polygons
    public class PushPullHelper
    {
       
        /// <summary>
        /// Public and read on every rebuild; assigning it does not drop the cached faces, so only a
        /// later Height change or Invalidate makes a new value take effect.
        /// </summary>
        public Vector3 direction;         // Calculated at the constructor
        /// <summary>
        /// Only read by UpdatePolygons, which clones it for the cap and takes the base edges of the
        /// side faces from it.
        /// </summary>
        SimplePolygon polygon_ = null;          // Selected polygon
        /// <summary>
        /// Its sign picks the vertex order of the side faces in UpdatePolygons.
        /// </summary>
        float height_ = 0f;                   // Push-pull height to calculate cap polygons and side polygons

        EditableMesh editable_mesh_ = null;

        /// <summary>
        /// Null means no edge is excluded.
        /// </summary>
        List<Edge> excluded_edges_ = null;

        /// <summary>
        /// Cap and side caches are nulled together by Invalidate; a null in either one makes the
        /// next getter rebuild both.
        /// </summary>
        SimplePolygon cap_polygon_ = null;
        List<SimplePolygon> side_polygons_ = null;

        public PushPullHelper( List<SimplePolygon> candidates, SimplePolygon polygon)
        {
            polygon_ = polygon.Clone();
            height_ = 0.0f;

            editable_mesh_ = new EditableMesh(candidates, true);

            direction = polygon_.Plane.Normal;

            editable_mesh_.Dict.Reset(editable_mesh_, EDBResetFlags.Vertex);
        }
        public float Height
        {
            get
            {
                return height_;
            }
            set
            {
                height_ = value;
                Invalidate();
            }
        }
        
        /// <summary>
        /// Returns the cached list itself, so callers see one shared list until the next Height
        /// change; it is empty when every edge is excluded.
        /// </summary>
        public List<SimplePolygon> GetSidePolygons()
        {
            if (side_polygons_ == null)
            {
                UpdatePolygons();
            }
            return side_polygons_;
        }

        public SimplePolygon GetCapPolygon()
        {
            if (cap_polygon_ == null)
            {
                UpdatePolygons();
            }
            return cap_polygon_;
        }

        public void SetExcludedEdges(List<Edge> edges)
        {
            excluded_edges_ = edges;
        }
        /// <summary>
        /// Linear scan using IsEquivalent, so a match depends on edge equivalence, not on reference
        /// identity.
        /// </summary>
        bool IsExcluded(Edge edge)
        {
            if (excluded_edges_ == null)
            {
                return false;
            }
            for (int n = 0; n < excluded_edges_.Count; ++n)
            {
                if (excluded_edges_[n].IsEquivalent(edge))
                {
                    return true;
                }
            }
            return false;
        }


        void UpdatePolygons()
        {
            // Both caches must exist to skip the work, because Invalidate always clears them as a
            // pair.
            if (cap_polygon_ != null && side_polygons_ != null)
            {
                return;
            }

            cap_polygon_ = polygon_.Clone();

            // Every cap vertex is the base vertex moved by direction times height, e.g. (1,0,0)
            // with direction (0,1,0) and height 2 becomes (1,2,0); vertex indices stay the same,
            // so edge n of the cap matches edge n of the base.
            for ( int n = 0; n < cap_polygon_.GetVertexCount(); ++n)
            {
                var v = cap_polygon_.GetVertex(n);
                cap_polygon_.SetPos(n,  v.pos + direction * height_ );
            }

            {
                // The cap plane is set from a copy with only Distance changed, keeping the base
                // normal.
                var plane = cap_polygon_.Plane.Clone();

                // When direction equals the base normal the shift is the full height; otherwise
                // only its component along the cap normal is used. Example: height 2 with
                // direction equal to the normal lowers Distance by 2, e.g. 0 becomes -2.
                float offset = Comparer.IsEquivalent(polygon_.Plane.Normal, direction) ? height_ : height_ * Vector3.Dot(cap_polygon_.Plane.Normal, direction);
                plane.Distance -= offset;
                cap_polygon_.Plane = plane;
            }

            side_polygons_ = new List<SimplePolygon>();
            // One side quad per base edge, joining edge n of the base with edge n of the cap.
            for (int n = 0; n < polygon_.GetEdgeCount(); ++n)
            {
                Edge polygon_edge = polygon_.GetPureEdge(n);
                Edge cap_edge = cap_polygon_.GetPureEdge(n);
                List<Vector3> verts = new List<Vector3>();
                
                if (!IsExcluded( polygon_edge ))
                {
                    
                    // For a negative height the cap lies behind the base, so the same four points
                    // are listed in reverse order, which flips the quad's facing.
                    if (height_ >= 0.0f)
                    {
                        verts.Add(polygon_edge.p0);
                        verts.Add(polygon_edge.p1);
                        verts.Add(cap_edge.p1);
                        verts.Add(cap_edge.p0);
                        
                    }
                    else
                    {
                        verts.Add(cap_edge.p0);
                        verts.Add(cap_edge.p1);
                        verts.Add(polygon_edge.p1);
                        verts.Add(polygon_edge.p0);
                    }
                    SimplePolygon side_polygon = new SimplePolygon(verts, null);

                    side_polygons_.Add(side_polygon);
                    // Projection onto a neighbour only runs while the direction still equals the
                    // base normal.
                    if ( Comparer.IsEquivalent( polygon_.Plane.Normal, direction) )
                    {
                        if (!cap_polygon_.IsNonplanarQuad())
                        {
                            bool b = side_polygon.Plane.IsPerpendicular(cap_polygon_.Plane);
                        }

                        // The reversed edge finds the polygon on the other side of that edge in
                        // the private mesh; the first one that is planar, closed and perpendicular
                        // to the base supplies the target plane.
                        List<SimplePolygon> polygons = editable_mesh_.FindPolygonsHavingEdge(polygon_edge.Invert());
                        PlaneEx polygon_plane = null;

                        if (polygons != null)
                        { 
                            bool found_plane = false;
                            for (int i = 0; i < polygons.Count; ++i)
                            {
                                if (!polygons[i].IsNonplanarQuad()
                                    && !polygons[i].IsOpen()
                                    && polygons[i].Plane.IsPerpendicular(polygon_.Plane)
                                )
                                {
                                    polygon_plane = polygons[i].Plane.Clone();
                                    found_plane = true;
                                    break;
                                }
                            }
                            // If neighbours exist but none qualifies, the side face stays as
                            // built, unprojected.
                            if (!found_plane)continue;
                        }
                        else
                        {
                            var b = editable_mesh_.FindPolygonsHavingEdge(polygon_edge);
                        }

                        // Stays null when no polygon shares the reversed edge, and then the side
                        // face is left as built.
                        if (polygon_plane != null)
                        {
                            // A copy of the neighbour's plane is flipped into the side face's
                            // orientation before projecting, so projection never reverses the side
                            // face and the neighbour keeps its own plane.
                            if (!polygon_plane.IsTowardSameDirection(side_polygon.Plane))
                            {
                                polygon_plane.Invert();
                            }
                            // a side polygon has a edge corresponding to one of edges of polygen.
                            side_polygon.Project2Plane(polygon_plane);
                        }
                    }
                }
            }
        }
        public void Invalidate()
        {
            cap_polygon_ = null;
            side_polygons_ = null;
        }
    }
}
