using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    // SimplePolygon의 기존 위치를 돌아 다니면서
    // 주어진 직선 방향의 경계 내에 들어오는 지를 체크.
    //
    // 직선 방향은 Tool 기준으로 보아 두개의 방향이 나온다.
    //  Push : Cap Polygon의 참조 평면으로 부터의 거리 증가 방향
    //  Pull : Cap Polygon의 참조 평면으로 부터의 거리 감소 방향
    //
    // 만약 두개의 방향 중에서 어느 한개의 방향이라도 존재한다면
    // 그 방향의 직선 상에서 가장 가까운 평면을 검출.
    //
    // 검출된 polygon이 나타내는 평면이 인접한 평면 아래에 위치하는 것인 지 체크한다.
    //
    // push type에 따라 border를 넘어서는 지 체크하므로
    // 결국 실제 push type의 반대 방향에 있는 polygon이 넘어서는 주체이다.
    //  백워드 검출 평면 : Push 에 따른 Border Check
    //  포워드 검출 평면 : Pull 에 따른 Border Check
    public class PushPullBorderChecker
    {
        /// <summary>
        /// Shared instance; BeginPushPull builds its own checker per context instead, so
        /// per-context state is not shared through this.
        /// </summary>
        static public PushPullBorderChecker Instance { get; } = new PushPullBorderChecker();
        /// <summary>
        /// Clone of the cap polygon's plane taken at the end of FindOppositePolygon; null until
        /// then, which makes IsPolygonPushPullBeyondOpposite report no border.
        /// </summary>
        PlaneEx starting_plane_;

        // 음의 방향과 양의 방향 검출 polygon 
        readonly OppositePolygonContext[] opposite_contexts_ = new OppositePolygonContext[2];
        /// <summary>
        /// Slot 0 of opposite_contexts_; it holds the Backward detection, which is used for Push.
        /// </summary>
        readonly OppositePolygonContext backward_opposite_context_ = new OppositePolygonContext();
        /// <summary>
        /// Slot 1 of opposite_contexts_; it holds the Forward detection, which is used for Pull.
        /// </summary>
        readonly OppositePolygonContext forward_opposite_context_ = new OppositePolygonContext();

        public PushPullBorderChecker()
        {
            opposite_contexts_[0] = backward_opposite_context_;
            opposite_contexts_[1] = forward_opposite_context_;
        }

        public void FindOppositePolygon(EditableMesh editable_mesh, SimplePolygon polygon)
        {
            // Both contexts are reset before every search so a missing detection leaves polygons
            // null and distance at the 300000 sentinel, never a stale result.
            opposite_contexts_[0].Init();
            opposite_contexts_[1].Init();

            // push, pull 순서
            SimplePolygon backward_detection_polygon = editable_mesh.FindClosestOppositePolygon(polygon, EOppositeDirection.Backward, false,out opposite_contexts_[0].distance);
            if (backward_detection_polygon != null)
            {
                // 동일 평면의 polygon은 모두 동일한 검출 대상 polygon으로 취급한다.
                opposite_contexts_[0].polygons = editable_mesh.FindPolygons(backward_detection_polygon.Plane);
            }

            SimplePolygon forward_detection_polygon = editable_mesh.FindClosestOppositePolygon(polygon, EOppositeDirection.Forward, false, out opposite_contexts_[1].distance);
            if (forward_detection_polygon != null)
            {
                // 동일 평면의 polygon은 모두 동일한 검출 대상 polygon으로 취급한다.
                opposite_contexts_[1].polygons = editable_mesh.FindPolygons(forward_detection_polygon.Plane);
            }

            // scale 변경을 통한 inverse 평행 plane에 대해 additional 검출
            float scaled_backward_distance = 0f;
            // Second pass with the scaled flag set; it replaces the plain result only when at
            // least 0.0001 closer and strictly positive, so a zero-distance hit on the starting
            // plane is ignored.
            SimplePolygon scaled_backward_detection_polygon = editable_mesh.FindClosestOppositePolygon(polygon, EOppositeDirection.Backward, true, out scaled_backward_distance);
            if (scaled_backward_detection_polygon != null
                && scaled_backward_distance < opposite_contexts_[0].distance - 0.0001f
                && scaled_backward_distance > 0.0f)
            {
                opposite_contexts_[0].distance = scaled_backward_distance;
                opposite_contexts_[0].polygons = editable_mesh.FindPolygons(scaled_backward_detection_polygon.Plane);
                // Marks that the border came from the scaled pass; AddPolygonAtOppositeBorder then
                // adds the cap as-is instead of merging it with the opposite plane.
                opposite_contexts_[0].scaled = true;
            }

            float scaled_forward_distance = 0f;
            SimplePolygon scaled_forward_detection_polygon = editable_mesh.FindClosestOppositePolygon(polygon, EOppositeDirection.Forward, true, out scaled_forward_distance);
            if (scaled_forward_detection_polygon != null
                && scaled_forward_distance < opposite_contexts_[1].distance - 0.0001f
                && scaled_forward_distance > 0.0f)
            {
                opposite_contexts_[1].distance = scaled_forward_distance;
                opposite_contexts_[1].polygons = editable_mesh.FindPolygons(scaled_forward_detection_polygon.Plane);
                opposite_contexts_[1].scaled = true;
            }

            // Cloned so later edits to the polygon do not move the reference plane used for
            // distance measurement.
            starting_plane_ = polygon.Plane.Clone();
        }
        
        // cap polygon의 평면에서 diretion 방향으로 으로 가장 가까운 평면의 polygon을
        // 뽑아냄. 또한 이것이 adjacent polygon과의 평면간과 같거나 아래 를 확인으로 border를 결정한다.
        public bool IsPolygonPushPullBeyondOpposite(SimplePolygon polygon, EPushPullType pushpull_type, out float border_distance)
        {
            border_distance = 0f;
            // pull이면 forward context, 아니면 push이므로 backward context.
            int index = pushpull_type == EPushPullType.Push ? 0 : 1;
            
            float distance_from_side_to_detection_plane = 0f;

            // pull_type 방향으로 대상 polygon과 가장 가까운 평면까지의 거리 distance_from_side_to_detection_plane 
            if (starting_plane_ == null || (starting_plane_.FindClosestDistance(polygon, starting_plane_.Normal, out distance_from_side_to_detection_plane) == null))
            {
                return false;
            }

            // With no opposite polygons the 300000 sentinel distance is never compared, so a
            // missing detection never clips the height.
            if (opposite_contexts_[index].polygons != null
                && distance_from_side_to_detection_plane >= opposite_contexts_[index].distance)
            {
                // Reported distance is always the non-negative detection distance; the caller
                // applies the sign from the push/pull type.
                border_distance = opposite_contexts_[index].distance;
                return true;
            }

            return false;
        }

        public List<SimplePolygon> GetOppositePolygons(EOppositeDirection oppositeDirection)
        {
            List<SimplePolygon> out_polygons = null;
            if (oppositeDirection == EOppositeDirection.Backward)
            {
                if (opposite_contexts_[0].polygons != null)
                {
                    // A fresh list is returned so callers that remove polygons from the mesh do
                    // not alter the stored context.
                    out_polygons = new List<SimplePolygon>();
                    out_polygons.AddRange(opposite_contexts_[0].polygons);
                }
            }
            else if (oppositeDirection == EOppositeDirection.Forward)
            {
                if (opposite_contexts_[1].polygons != null)
                {
                    out_polygons = new List<SimplePolygon>();
                    out_polygons.AddRange(opposite_contexts_[1].polygons);
                }
            }
            return out_polygons;
        }

        public PlaneEx GetOppositePlane(EOppositeDirection oppositeDirection)
        {
            if (oppositeDirection == EOppositeDirection.Backward)
            {
                if (opposite_contexts_[0].polygons != null)
                {
                    // All polygons in a context were gathered by one plane, so the first one's
                    // plane stands for the whole set.
                    return opposite_contexts_[0].polygons[0].Plane;
                }
            }
            else if (oppositeDirection == EOppositeDirection.Forward)
            {
                if (opposite_contexts_[1].polygons != null)
                {
                    return opposite_contexts_[1].polygons[0].Plane;
                }
            }
            return null;
        }
        // 보더 체크시 서로 마주하는 polygon
        public void AddPolygonAtOppositeBorder(EditableMesh editable_mesh, SimplePolygon polygon, EPushPullType pushpull_type)
        {
            PlaneEx polygon_plane = pushpull_type == EPushPullType.Push ? GetOppositePlane(EOppositeDirection.Backward) : GetOppositePlane(EOppositeDirection.Forward);

            // A border found by the scaled pass is not coplanar with an existing face, so the cap
            // is simply added.
            if ((pushpull_type  == EPushPullType.Push && opposite_contexts_[0].scaled )
                || (pushpull_type == EPushPullType.Pull && opposite_contexts_[1].scaled ) )
            {
                editable_mesh.AddPolygon(polygon);
                return;
            }

            // When the cap is not on the same oriented plane as the opposite face, its inverted
            // copy is XOR-merged so the overlapping area cancels; otherwise the cap is split into
            // the existing face.
            if (!polygon_plane.IsEquivalent(polygon.Plane))
            {
                editable_mesh.AddExclusiveORPolygon(polygon.Invert(),true);
            }
            else
            {
                editable_mesh.AddSplitPolygon(polygon);
            }
        }
    }

    public class OppositePolygonContext
    {
        public List<SimplePolygon> polygons = null;
        public float distance;
        public bool scaled = false;

        public void Init()
        {
            polygons = null;
            // Sentinel far beyond any expected distance so the first real detection always wins
            // and the scaled pass can compare against it.
            distance = 300000f;
            scaled = false;
        }
    }
}
