/*
 * Runs the interactive push/pull tool on the shared editable mesh through a stage machine: a click
 * on a polygon gives ReadyForPushPull, a drag past a small threshold gives PushPull, the next
 * click gives Done, and property edits give AssignProperties until Done() commits and returns to
 * Select. BeginPushPull moves the selected polygon's perpendicular neighbours, and with border
 * checking also the nearest opposite polygons, out of the mesh into a PushPullContext as
 * candidates, then builds a PushPullHelper from them. Each PushPull call rebuilds the model canvas
 * from the candidates, merges every side face with a candidate by intersection or adjacency, and
 * adds the cap, clamped to the border when it is crossed. Cancel puts the candidates and the
 * selected polygon back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// State of one push/pull operation, shared by BeginPushPull, SetHeight, PushPull,
    /// UpdateUVIsland and Cancel.
    /// </summary>
    public class PushPullContext
    {
        public PushPullHelper helper = null;

        public PushPullBorderChecker borderChecker = null;
        /// <summary>
        /// Polygons taken out of the mesh by BeginPushPull; PushPull adds clones of them back on
        /// every rebuild and Cancel adds them back unchanged.
        /// </summary>
        public List<PolygonAndID> candidatePolygonsAndIDs = null;
        List<SimplePolygon> candidatePolygons_ = null;

        /// <summary>
        /// Set by BeginPushPull from FindAdjacentPolygons; when false, PushPull adds an inverted
        /// copy of the selected polygon at the base.
        /// </summary>
        public bool isPolygonAdjacent = true;
        public PolygonAndID selectedPolygonAndID = null;

        public PushPullToolProperties properties = null;
        /// <summary>
        /// Supplies the borderCheck and continuous switches read by BeginPushPull and PushPull.
        /// </summary>
        public PushPullToolPropertiesNoValidate properties1 = null;

        public List<SimplePolygon> CandidatePolygons
        {
            get
            {
                // Built once from candidatePolygonsAndIDs and kept until Invalidate; entries added
                // afterwards are not reflected, which is why BeginPushPull fills the candidate
                // list completely before first reading this.
                if ( candidatePolygons_ == null)
                {
                    if ( candidatePolygonsAndIDs != null)
                    {
                        candidatePolygons_ = new List<SimplePolygon>();
                        for (int n = 0; n < candidatePolygonsAndIDs.Count; ++n)
                        {
                            candidatePolygons_.Add(candidatePolygonsAndIDs[n].Polygon);
                        }
                    }
                }
                return candidatePolygons_;
            }
        }
        /// <summary>
        /// Called after an undo; drops the cached list and asks the selected entry and every
        /// candidate entry to invalidate.
        /// </summary>
        public void Invalidate()
        {
            candidatePolygons_ = null;
            if (selectedPolygonAndID != null)
            {
                selectedPolygonAndID.Invalidate();
            }

            // The null test sits in the loop condition, so a null candidate list is skipped rather
            // than dereferenced.
            for (int n = 0; candidatePolygonsAndIDs != null && n < candidatePolygonsAndIDs.Count; ++n )
            {
                if (candidatePolygonsAndIDs[n] != null)
                    candidatePolygonsAndIDs[n].Invalidate();
            }
        }
    }

    [Tool(EToolGroup.Add, true, "", shortcutModifiers = EventModifiers.Shift, shortcutKeycode = KeyCode.E,
    desc = "Extrudes a polygon in a normal direction of it. You can push/pull any type of polygon, including circular, rectangular, and abstract polygons.\n\n<b>Steps</b>\n1. Go to PushPull Tool with no selection.\n2. Move the mouse cursor to a polygon you want to extrude.\n3. Start to drag from the polygon in a normal direction of it.\n4. Release LMB when you finish the extrusion.\n5. If you need the precise height, fill Height field out in Properties.\n6. Press SPACE to confirm or press ESC to cancel.\n\n<b>Interface</b>\n• <b>LMB Drag</b> - Pushes or pulls a polygon in a normal direction of the polygon.\n• <b>CTRL + LMB Drag</b> - Pushes or pulls a polygon at a time so that its height will be aligned to the other parallel polygon where the mouse points.\n• <b>SHIFT + LMB</b> - Repeats the previous extrusion to double the size of the extrusion or create a separate but identical extrusion.\n• <b>SPACE</b> - Confirms Push / Pull.\n• <b>ESC</b> - Cancels Push / Pull or exit Push / Pull.\n\n<b>Tip</b>\nIf you want a uniform size of height in PushPull Tool, enable Snap in Settings > Snap.",
    docwebsite = "https://docs.example/pushpulltools.html#pushpull-tool",
    priority = 0)]
    public class PushPullTool : BaseTool
    {
        #region VARIABLE

        /// <summary>
        /// Moves Select → ReadyForPushPull → PushPull → Done, optionally → AssignProperties, and
        /// back to Select once Done() or Cancel runs.
        /// </summary>
        EPushPullStage stage_ = EPushPullStage.Select;

        PushPullContext pushpullContext_ = null;

        /// <summary>
        /// Height of the last committed extrusion, reused when repeat-previous is enabled on a
        /// click.
        /// </summary>
        float prevHeight_ = 0.0f;

        /// <summary>
        /// Polygon hit at the last click in Select; the extrusion starts from it.
        /// </summary>
        SimplePolygon polygon_ = null;

        /// <summary>
        /// Converts the mouse ray into a height relative to the normal and hit point given at the
        /// click.
        /// </summary>
        HeightHelper heightHelper = new HeightHelper();

        #endregion
        public PushPullTool()
        {
        }



        public void OnEnable()
        {
            SetProperties(typeof(PushPullToolProperties), typeof(PushPullToolPropertiesNoValidate));
        }
        public override void SetPropertie(string str_)
        {
            // A drag in progress is first finished by OnLMBDown (stage becomes Done), so
            // OnPropertiesChanged below applies the parsed height to that finished extrusion.
            if (stage_ == EPushPullStage.PushPull)
            {
                OnLMBDown();
            }
            properties_ = new PushPullToolProperties();
            if (((PushPullToolProperties)properties_).SetProperties(str_))
            {
                OnPropertiesChanged();
            }
        }
        public override void Start()
        {
            // The stage is ToolStarted only while base.Start runs, then reset to Select.
            stage_ = EPushPullStage.ToolStarted;

            base.Start();

            stage_ = EPushPullStage.Select;
            polygon_ = null;
            EditPolyEx.SelectedElements.Clear();
            // With no context yet this call returns at once.
            SetHeight(pushpullContext_, 0.0f);

            CursorCtr.Apply(EnumList.CursorStyle.Extrude, 0, 0);
        }
        public override void End()
        {
            // Done first commits any finished extrusion before the selection is cleared.
            Done();
            stage_ = EPushPullStage.Select;
            EditPolyEx.SelectedElements.Clear();
            base.End();

            CursorCtr.Apply(null, 0, 0);
        }
        bool IsMultiplePolygonPushPull()
        {
            return EditPolyEx.SelectedElements.GetPolygonList() != null;
        }

        public override void JobsAfterUndo()
        {
            base.JobsAfterUndo();
            if (pushpullContext_ != null)
            {
                pushpullContext_.Invalidate();
            }
        }
        protected override void Done()
        {
            // Outside these two stages nothing happens, so callers can invoke it unconditionally.
            if (stage_ == EPushPullStage.AssignProperties || stage_ == EPushPullStage.Done)
            {
                // A drag already recorded a compact undo snapshot at its click; the
                // AssignProperties path records a full scene snapshot here.
                if (stage_ == EPushPullStage.AssignProperties)
                {
                    EditorUndo.RecordScene(UndoFlag.Scene, null, "UModeler");
                }

                if (pushpullContext_ != null)
                {
                    UpdateUVIsland(pushpullContext_);
                }
                EditPolyEx.Context.EditableMesh.MovePolygonsBetweenShelves(EDBMoveFlags.ClearCache);

                // Remembered so a later repeat-previous click can extrude by the same height.
                prevHeight_ = (this.Properties<PushPullToolProperties>()).height;
                EditPolyEx.Context.CompileAll();


                stage_ = EPushPullStage.Select;

                UInput.SetActiveAll(false);
                // Disables the height input and forwards an undo command for the finished
                // extrusion.
                CollectCommandManager.ForwardCommand(new ShapeUndo<PushPullTool>(ShapeType.PushPull, this, null));
            }
        }
        protected override void Cancel()
        {
            // With nothing in progress, ESC leaves the tool.
            if (stage_ == EPushPullStage.Select || pushpullContext_ == null)
            {
                EditPolyEx.SwitchToolToDefault();
            }
            else if (stage_ == EPushPullStage.Done || stage_ == EPushPullStage.AssignProperties || stage_ == EPushPullStage.PushPull)
            {
                // The mesh is cleared and rebuilt from the stored candidates and the selected
                // polygon, undoing the preview faces.
                EditPolyEx.Context.EditableMesh.Clear(EDBTableFlags.ClearCache);

                if ( pushpullContext_.candidatePolygonsAndIDs != null)
                {
                    for (int n = 0; n < pushpullContext_.candidatePolygonsAndIDs.Count; ++n)
                    {
                        EditPolyEx.Context.EditableMesh.AddPolygon(pushpullContext_.candidatePolygonsAndIDs[n].Polygon);
                    }
                }


                if (pushpullContext_.selectedPolygonAndID != null)
                {
                    // The original polygon is selected again and put back in the mesh.
                    EditPolyEx.SelectedElements.SetPolygon(pushpullContext_.selectedPolygonAndID.Polygon);
                    EditPolyEx.Context.EditableMesh.AddPolygon(pushpullContext_.selectedPolygonAndID.Polygon);
                }
                else
                {
                    EditPolyEx.SelectedElements.Clear();
                }

                stage_ = EPushPullStage.Select;
                EditPolyEx.Context.CompileAll();
            }

            // Runs for every stage; in ReadyForPushPull with an existing context neither branch
            // above applies and only this reset happens.
            heightHelper.Init();
        }


        public override void OnLMBDown()
        {
            // Commits a finished extrusion first, so its stage returns to Select and this click
            // starts a new selection.
            Done();

            switch (stage_)
            {
                case EPushPullStage.Select:
                    {
                        Vector3 hit_pos;

                        // Open or mirrored polygons are rejected as null, which leaves the stage
                        // at Select.
                        polygon_ = FindIntersectedPolygon(out hit_pos);

                        EditPolyEx.SelectedElements.SetPolygon(polygon_);
                        heightHelper.Init();

                        if (polygon_ != null)
                        {
                            EditorUndo.RecordScene(UndoFlag.CompactScene, null,"UModeler");

                            // Height is later measured along this polygon's normal from the hit
                            // point.
                            heightHelper.Init(polygon_.Plane.Normal, hit_pos);

                            // 미리 입력된 높이에 대해 Push 
                            if (EditorUtil.EnabledRepeatPreviousBehaviour())
                            {
                                // Extrudes at once by the remembered height and skips the drag
                                // stages.
                                pushpullContext_ = BeginPushPull(polygon_, this.Properties<PushPullToolProperties>(), this.PropertiesNoValidate<PushPullToolPropertiesNoValidate>());
                                SetHeight(pushpullContext_, prevHeight_);
                                PushPull(pushpullContext_, prevHeight_, EditPolyEx.Context.EditableMesh);
                                stage_ = EPushPullStage.Done;
                                return;
                            }
                            else
                            {
                                stage_ = EPushPullStage.ReadyForPushPull;
                            }
                        }

                    }
                    break;
                case EPushPullStage.PushPull:
                    if (stage_ == EPushPullStage.ReadyForPushPull)
                    {
                        pushpullContext_ = BeginPushPull(polygon_, this.Properties<PushPullToolProperties>(), this.PropertiesNoValidate<PushPullToolPropertiesNoValidate>());
                        SetHeight(pushpullContext_, 0.0f);
                    }
                    // A click while dragging ends the drag; the preview stays in the mesh until
                    // Done() or Cancel.
                    stage_ = EPushPullStage.Done;
                    UInput.Switch(0);
                    break;
            }
        }


        public override void OnLMBUp()
        {

        }

        public override void OnMouseMove()
        {

            switch (stage_)
            {
                case EPushPullStage.Select:
                    {
                        // Hover highlight only: the polygon under the cursor is selected unless it
                        // is open or mirrored.
                        base.OnMouseMove();

                        float closest_distance = 0f;
                        SimplePolygon polygon = EditorUtil.FindPolygonInEdMesh(-1, EditPolyEx.Context.EditableMesh, EditPolyEx.LocalRay, out closest_distance);
                        if (polygon != null)
                        {
                            if (polygon.IsOpen() || MirrorHelper.IsMirrored(polygon))
                            {
                                polygon = null;
                            }
                        }
                        EditPolyEx.SelectedElements.SetPolygon(polygon);

                    }
                    return;
            }

            var properties = this.Properties<PushPullToolProperties>();

            switch (stage_)
            {
                case EPushPullStage.ReadyForPushPull:
                case EPushPullStage.PushPull:
                    {
                        float height = heightHelper.CalculateHeight(EditPolyEx.LocalRay);
                        if (stage_ == EPushPullStage.ReadyForPushPull)
                        {
                            // The operation only begins once the drag height reaches 0.0001 in
                            // magnitude, so a click without movement leaves the mesh untouched.
                            if (Mathf.Abs(height) >= 0.0001f)
                            {
                                pushpullContext_ = BeginPushPull(polygon_, this.Properties<PushPullToolProperties>(), this.PropertiesNoValidate<PushPullToolPropertiesNoValidate>());
                                stage_ = EPushPullStage.PushPull;
                            }
                        }

                        if (stage_ == EPushPullStage.PushPull)
                        { 
                            if (EditorUtil.EnabledHeightAlignment())
                            {
                                // With height alignment enabled the height is snapped by
                                // ElevationHelper to a level along the ray.
                                height = ElevationHelper.AlignHeight(EditPolyEx.LocalRay,polygon_.Plane, height);
                            }
                            
                            // SetHeight writes the height into the context's properties, which
                            // BeginPushPull took from this tool, so properties.height in the next
                            // call holds the same value.
                            SetHeight(pushpullContext_, height);

                            PushPull(pushpullContext_, properties.height, EditPolyEx.Context.EditableMesh);
                        }
                    }
                    break;
            }

        }

        public override void OnMouseDrag()
        {
        }
        /// <summary>
        /// Always returns exactly one ruler edge; it is zero-length at the origin outside the
        /// extrusion stages or before a pivot plane exists. Example: pivot (0,0,0), normal (0,1,0),
        /// height 1.5 gives an edge ending at (0,1.5,0).
        /// </summary>
        public override List<RulerEdge> GetRulerEdges()
        {
            PushPullToolProperties properties = this.Properties<PushPullToolProperties>();
            Edge edge = new Edge(Vector3.zero, Vector3.zero);
            
            if (stage_ == EPushPullStage.PushPull || stage_ == EPushPullStage.Done || stage_ == EPushPullStage.AssignProperties)
            {
                if (heightHelper.plane != null)
                {
                    edge.p0 = heightHelper.pivot;
                    edge.p1 = heightHelper.pivot + heightHelper.plane.Normal * properties.height;
                }
            }
            var list = new List<RulerEdge>();
            list.Add(new RulerEdge(edge, ColorSet.orange));
            return list;
        }

        public override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();

            // Only a finished extrusion reacts to property edits; it moves to AssignProperties so
            // Done() records a full undo snapshot.
            if (stage_ == EPushPullStage.Done || stage_ == EPushPullStage.AssignProperties)
            {

                // Properties 변경시 context.candidates + context.selected_polygon까지 그대로 유지한다.
                stage_ = EPushPullStage.AssignProperties;


                var properties = this.Properties<PushPullToolProperties>();

                // 값이 0으로 넘어오면 에러 나기 때문에 방지

                if (Mathf.Abs(properties.height) > 0.0005f)
                {
                    // Heights of 0.0005 or less in magnitude are ignored and the mesh is left as
                    // it is.
                    SetHeight(pushpullContext_, properties.height);
                    EditPolyEx.Context.EditableMesh.Clear(EDBTableFlags.ClearCache);

                    // No mesh is passed, so PushPull uses the context mesh but skips its own
                    // compile, which is done on the next line instead.
                    PushPull(pushpullContext_, properties.height);
                    EditPolyEx.Context.CompileModel(EDBCompileFlags.Undo);
                }
            }

        }

        /// <summary>
        /// Prepares the mesh for a push/pull of polygon and returns a new context; properties
        /// missing from the call are created as fresh ScriptableObject instances.
        /// </summary>
        public static PushPullContext BeginPushPull(SimplePolygon polygon,PushPullToolProperties properties = null, PushPullToolPropertiesNoValidate properties1 = null)
        {
            var context = new PushPullContext()
            {
                selectedPolygonAndID = new PolygonAndID(polygon),
                isPolygonAdjacent = (EditPolyEx.Context.EditableMesh.FindAdjacentPolygons(polygon) != null),
                candidatePolygonsAndIDs = new List<PolygonAndID>(),
                properties = properties ?? ScriptableObject.CreateInstance<PushPullToolProperties>(),
                properties1 = properties1 ?? ScriptableObject.CreateInstance<PushPullToolPropertiesNoValidate>(),
            };
            // normal direction perpendicular polygons which a target selected polygon has.
            // first of all, collect it.
            List<SimplePolygon> cap_polygon_candidates = EditPolyEx.Context.EditableMesh.FindNeighborPerpendicularPolygons(polygon);

            // These neighbours are removed from the mesh and kept as candidates so each rebuild
            // can merge side faces with them.
            if (cap_polygon_candidates != null)
            {
                for (int n = 0; n < cap_polygon_candidates.Count; ++n)
                {
                    context.candidatePolygonsAndIDs.Add(new PolygonAndID(cap_polygon_candidates[n]));
                    EditPolyEx.Context.EditableMesh.RemovePolygon(cap_polygon_candidates[n]);
                }
            }


            if (context.properties1.borderCheck)
            {
                // A fresh checker per operation, searched once against the mesh after the
                // neighbours were removed.
                context.borderChecker = new PushPullBorderChecker();
                context.borderChecker.FindOppositePolygon(EditPolyEx.Context.EditableMesh, polygon);

                var opposite_polygons = context.borderChecker.GetOppositePolygons(EOppositeDirection.Backward);
                // The opposite polygons found in both directions become candidates too and leave
                // the mesh, so crossing the border can merge with them.
                if (opposite_polygons != null)
                {
                    for (int n = 0; n < opposite_polygons.Count; ++n)
                    {
                        context.candidatePolygonsAndIDs.Add(new PolygonAndID(opposite_polygons[n]));
                        EditPolyEx.Context.EditableMesh.RemovePolygon(opposite_polygons[n]);
                    }
                }

                var forward_polygons = context.borderChecker.GetOppositePolygons(EOppositeDirection.Forward);

                if (forward_polygons != null)
                {
                    for (int n = 0; n < forward_polygons.Count; ++n)
                    {
                        context.candidatePolygonsAndIDs.Add(new PolygonAndID(forward_polygons[n]));
                        EditPolyEx.Context.EditableMesh.RemovePolygon(forward_polygons[n]);
                    }
                }
            }

            // The helper's private mesh is built from the complete candidate list.
            context.helper = new PushPullHelper(context.CandidatePolygons, polygon);

            using (CanvasReconstructor canvas_reconstructor = new CanvasReconstructor(null))
            {
                // Inside the reconstructor the selected polygon is removed while the Hole canvas
                // is active, then it and every candidate are added while the Model canvas is
                // active.
                EditPolyEx.Context.EditableMesh.Canvas = EDBCanvasFlags.Hole;
                EditPolyEx.Context.EditableMesh.RemovePolygon(polygon);

                EditPolyEx.Context.EditableMesh.Canvas = EDBCanvasFlags.Model;
                EditPolyEx.Context.EditableMesh.AddPolygon(polygon);
                for (int n = 0; n < context.candidatePolygonsAndIDs.Count; ++n)
                {
                    EditPolyEx.Context.EditableMesh.AddPolygon(context.candidatePolygonsAndIDs[n].Polygon);
                }

            }



            EditPolyEx.Context.CompileModel(EDBCompileFlags.UndefinedWithNoMod);

            return context;
        }


        /// <summary>
        /// Does nothing for a null context; otherwise stores the height in the properties and in
        /// the helper, which drops its cached cap and side faces.
        /// </summary>
        public static void SetHeight(PushPullContext ppc,float height)
        {
            if (ppc == null)
            {
                return;
            }
            if (ppc.properties!= null)
            {
                ppc.properties.height = height;
            }
            if (ppc.helper != null)
            {
                ppc.helper.Height = height;
                // The input text shows the height times 1000 rounded, e.g. 0.1234 gives 123.
                string pp_txt = (Mathf.Round(height * 1000)).ToString();
                UInput.SetText( new InputPair[] { new InputPair("厚度", pp_txt) });
            }
        }
        public static void PushPull(PushPullContext ppc, float height,EditableMesh editableMesh_ = null)
        {
            // Heights below 0.0001 in magnitude leave the mesh unchanged.
            if (Mathf.Abs(height) < 0.0001f)
            {
                return;
            }

            var editableMesh = editableMesh_ ?? EditPolyEx.Context.EditableMesh;


            using (CanvasReconstructor canvas_reconstructor = new CanvasReconstructor(editableMesh))
            {
                editableMesh.Canvas = EDBCanvasFlags.Model;

                var cap_polygon = ppc.helper.GetCapPolygon();
                // A positive height is Pull and anything else Push; this picks the border context
                // and the sign of a clamped height.
                EPushPullType pushpull_type = height > 0 ? EPushPullType.Pull : EPushPullType.Push;

                float border_distance = 0f;
                bool is_pp_across_border = ppc.properties1.borderCheck ? ppc.borderChecker.IsPolygonPushPullBeyondOpposite(cap_polygon, pushpull_type,out border_distance) : false;
                
                // A border at distance under 0.0001 means the cap already touches it; the stored
                // height becomes 0 and the mesh is not rebuilt.
                if (is_pp_across_border && Mathf.Abs(border_distance) < 0.0001f)
                {
                    ppc.properties.height = Mathf.Abs(border_distance) < 0.001f ? 0.0f : border_distance;
                    return;
                }
                
                if (editableMesh != null)
                {
                    editableMesh.Clear(EDBTableFlags.ClearCache | EDBTableFlags.KeepUVIsland );
                }

                // adjacent일 경우 
                // 1.top 폴리곤이 같을 수도 있으므로 side polygon이 top checkme하여 add하므로, 하므로 disable해야 한다.
                // 2.top에 대하여 스위치 uv 처리하므로 disable해야 한다.
                
                if (!ppc.isPolygonAdjacent)
                {
                    // An inverted copy of the selected polygon is added at the base when it had no
                    // adjacent polygons.
                    editableMesh.AddPolygon(ppc.selectedPolygonAndID.Polygon.Clone().Invert());
                }

                // SetHeight also invalidates the helper, so the side and cap faces fetched below
                // are rebuilt at the clamped height; e.g. a Pull of 5 with a border at 3 becomes
                // 3, a Push becomes -3.
                if ( is_pp_across_border)
                {
                    // border를 넘어서는 경우 border까지의 거리로 높이를 재조정한다.
                    SetHeight(ppc, pushpull_type == EPushPullType.Pull ? border_distance : -border_distance);
                }


                #region ClearCandidates

                // Clones are added so the stored candidates stay available for later rebuilds and
                // for Cancel.
                for (int n = 0; n < ppc.candidatePolygonsAndIDs.Count; ++n )
                {
                    if ( ppc.candidatePolygonsAndIDs[n].Polygon != null)
                    editableMesh.AddPolygon(ppc.candidatePolygonsAndIDs[n].Polygon.Clone() );
                }
                #endregion

                var side_polygons = ppc.helper.GetSidePolygons();
                if (side_polygons != null)
                {
                    for (int n = 0; n < side_polygons.Count; ++n)
                    {
                        SimplePolygon side_polygon = side_polygons[n];

                        // The inverted copy lets a candidate facing the other way be matched
                        // against the same side face.
                        SimplePolygon subtracted_side_polygon = side_polygons[n].Clone().Invert();

                        // Working copy per side face; candidates consumed below are removed only
                        // from this copy.
                        List<SimplePolygon> candidates = new List<SimplePolygon>(ppc.CandidatePolygons);

                        // side polygon과 동일 평면에 모든 edge가 포함된 candidate는 mesh에서 삭제하고 subtract한다.
                        for (int m = 0; m < ppc.candidatePolygonsAndIDs.Count; ++m)
                        {
                            SimplePolygon candidate = ppc.candidatePolygonsAndIDs[m].Polygon;
                            // A candidate matches when it is coplanar with the side face, or with
                            // its inverted copy, and all its edges lie in it.
                            bool side_subtracted = side_polygon.IsPlaneEquivalent(candidate) && side_polygon.AllEdgesIncluded(candidate);
                            bool subtracted_side_subtracted = subtracted_side_polygon.IsPlaneEquivalent(candidate) && subtracted_side_polygon.AllEdgesIncluded(candidate);

                            if (side_subtracted || subtracted_side_subtracted)
                            {
                                // The mesh holds clones, so the mesh copy is found by equivalence
                                // before removal.
                                editableMesh.RemovePolygon(editableMesh.FindEquivalentPolygon(candidate));

                                if (side_subtracted)
                                {
                                    // Both faces are trimmed: the matching one by the candidate,
                                    // the other by the candidate's inverse.
                                    side_polygon.Subtract(candidate);
                                    subtracted_side_polygon.Subtract(candidate.Clone().Invert());
                                }
                                if (subtracted_side_subtracted)
                                {
                                    subtracted_side_polygon.Subtract(candidate);
                                    side_polygon.Subtract(candidate.Clone().Invert());
                                }
                                candidates.Remove(candidate);
                            }
                        }

                        // 남은 candidates에 대해 각각 intersection test를 한다.
                        EIntersection[] side_intersections = new EIntersection[candidates.Count];
                        // Both arrays keep their original length; after a collapse to one
                        // candidate only index 0 is read.
                        EIntersection[] subtracted_side_intersections = new EIntersection[candidates.Count];

                        for (int m = 0; m < candidates.Count; ++m)
                        {
                            side_intersections[m] = SimplePolygon.IntersectionTest(candidates[m], side_polygon);
                            subtracted_side_intersections[m] = SimplePolygon.IntersectionTest(candidates[m], subtracted_side_polygon);

                            // A hit on either the side face or its inverse stops the search at the
                            // first intersecting candidate, which is moved to index 0.
                            if (side_intersections[m] == EIntersection.Intersection || subtracted_side_intersections[m] == EIntersection.Intersection)
                            {
                                // intersection이 발생한 candidate만 남긴다.
                                SimplePolygon intersecting_candidate = candidates[m];
                                candidates.Clear();
                                candidates.Add(intersecting_candidate);
                                side_intersections[0] = side_intersections[m];
                                subtracted_side_intersections[0] = subtracted_side_intersections[m];

                                break;
                            }
                        }

                        // intersection을 우선으로 보고, 그 다음 adjacency를 반영한다.
                        for (int m = 0; m < candidates.Count; ++m)
                        {
                            // Only the side face result counts here; index 0 takes the adjacency
                            // and the inverted result is set to None.
                            if (side_intersections[m] == EIntersection.Adjacency)
                            {
                                SimplePolygon adjacent_candidate = candidates[m];
                                candidates.Clear();
                                candidates.Add(adjacent_candidate);
                                side_intersections[0] = side_intersections[m];
                                subtracted_side_intersections[0] = EIntersection.None;
                                break;
                            }
                        }



                        bool added_from_candidates = false;

                        List<SimplePolygon> non_dups = new List<SimplePolygon>();

                        // Material and UV data come from the cap polygon.
                        side_polygon.AssignMatUVInfo(cap_polygon);

                        for ( int m = 0; m < candidates.Count; ++m )
                        {
                            EIntersection curr_intersection = side_intersections[m];
                            EIntersection curr_subtracted_intersection = subtracted_side_intersections[m];

                            // Candidates touching neither face produce nothing.
                            if (curr_intersection == EIntersection.None && curr_subtracted_intersection == EIntersection.None)
                            {
                                continue;
                            }

                            var subtracted_added_polygon = side_polygon;

                            // Faces lying on the mirror plane are never added.
                            if (MirrorHelper.IsOnMirrorPlane(subtracted_added_polygon))
                            {
                                continue;
                            }

                            // The inverted face is used when it intersects, or when it is adjacent
                            // during a negative-height push.
                            if (curr_subtracted_intersection == EIntersection.Intersection || (curr_subtracted_intersection == EIntersection.Adjacency && height < 0) )
                            {
                                curr_intersection = curr_subtracted_intersection;
                                subtracted_added_polygon = subtracted_side_polygon;
                            }


                            // not exist
                            if (EditorUtil.FindEquivalentPolygon(subtracted_added_polygon, non_dups) == null)
                            {

                                // non_dups keeps one face per side face from being added twice by
                                // different candidates.
                                non_dups.Add(subtracted_added_polygon);

                                if (curr_intersection == EIntersection.Intersection
                                    || curr_intersection == EIntersection.Adjacency)
                                {
                                    // Adjacency without the continuous option adds the face
                                    // plainly; otherwise it is merged by exclusive OR, with the
                                    // second argument true when the inverted face was chosen.
                                    if (curr_intersection == EIntersection.Adjacency && !ppc.properties1.continuous)
                                    {
                                        editableMesh.AddPolygon(subtracted_added_polygon);
                                    }
                                    else
                                    {
                                        editableMesh.AddExclusiveORPolygon(subtracted_added_polygon, subtracted_added_polygon != side_polygon);
                                    }
                                }
                                else if (curr_subtracted_intersection == EIntersection.Adjacency)
                                {
                                    // Reached when the side face itself touched nothing but its
                                    // inverse is adjacent at a non-negative height.
                                    editableMesh.AddPolygon(subtracted_added_polygon);
                                }

                                added_from_candidates = true;
                            }
                        }

                        // When no candidate produced a face, the side face is added alone,
                        // inverted for a negative height.
                        if (!added_from_candidates && !MirrorHelper.IsOnMirrorPlane(side_polygon))
                        {
                            if (height < 0)
                            {
                                editableMesh.AddPolygon(side_polygon.Invert());
                            }
                            else
                            {
                                editableMesh.AddPolygon(side_polygon);
                            }
                        }
                    }
                }

                if (ppc.helper.GetCapPolygon() != null)
                {
                    // Fetched again because a border clamp above replaced the helper's cached cap.
                    cap_polygon = ppc.helper.GetCapPolygon() ;


                    // border를 넘을 경우
                    if (is_pp_across_border)
                    {
                        // When the border is crossed the cap is merged with the opposite face
                        // through the border checker instead of being added plainly.
                        ppc.borderChecker.AddPolygonAtOppositeBorder(editableMesh,cap_polygon, pushpull_type);
                    }
                    else
                    {
                        editableMesh.AddPolygon(cap_polygon);
                    }

                    // The cap stays selected only if the mesh now holds an equivalent polygon.
                    if (editableMesh.FindEquivalentPolygon(cap_polygon) != null)
                    {
                        EditPolyEx.SelectedElements.SetPolygon(cap_polygon);
                    }
                    else
                    {
                        EditPolyEx.SelectedElements.Clear();
                    }
                }
            }

            
            // Compiles only when the caller supplied the mesh; callers passing none compile
            // themselves.
            if (editableMesh_ != null)
            {
                EditPolyEx.Context.CompileModel(EDBCompileFlags.Undo);
            }
        }


        /// <summary>
        /// Puts the new cap into the selected polygon's UV island in place of the selected polygon,
        /// then swaps each mesh polygon equivalent to a candidate for that candidate's stored
        /// object.
        /// </summary>
        public static void UpdateUVIsland(PushPullContext ppc)
        {
            using (CanvasReconstructor canvas_reconstructor = new CanvasReconstructor())
            {
                EditPolyEx.Context.EditableMesh.Canvas = EDBCanvasFlags.Model;
                var found_polygon = EditPolyEx.Context.EditableMesh.FindEquivalentPolygon(ppc.helper.GetCapPolygon());

                // Without a selected polygon no island is looked up and the island step is
                // skipped.
                var found_uvisland = ppc.selectedPolygonAndID.Polygon != null ? EditPolyEx.Context.UvIslandManager.FindUVIsland(ppc.selectedPolygonAndID.Polygon) : null;
                
                if (found_polygon != null
                    && found_uvisland != null)
                {
                    found_uvisland.RemovePolygon(ppc.selectedPolygonAndID.Polygon);
                    found_uvisland.AddPolygon(found_polygon);
                }
                

                for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); ++i)
                {
                    SimplePolygon polygon = EditPolyEx.Context.EditableMesh.GetPolygon(i);

                    // candidates by each polygon
                    for ( int n = 0; n < ppc.candidatePolygonsAndIDs.Count; ++n)
                    {
                        // Only the first equivalent candidate is used for each mesh polygon.
                        if (polygon.IsEquivalent(ppc.candidatePolygonsAndIDs[n].Polygon))
                        {
                            EditPolyEx.Context.EditableMesh.SetPolygon(i, ppc.candidatePolygonsAndIDs[n].Polygon);
                            break;
                        }
                    }
                }
            }
        }

        SimplePolygon FindIntersectedPolygon( out Vector3 hitPos )
        {
            hitPos = Vector3.zero;

            Ray ray = EditPolyEx.LocalRay;
            // Casts the local ray with the context's local-to-world matrix.
            var polygon = EditPolyEx.Context.EditableMesh.FindPolygon(ray, out float closest_distance, EditPolyEx.Context.LocalToWorldMatrix);

            if (polygon != null)
            {
                // Open or mirrored polygons are not extruded; hitPos stays at zero.
                if (polygon.IsOpen() || MirrorHelper.IsMirrored(polygon))
                {
                    return null;
                }
                // Hit point along the ray, e.g. origin (0,5,0), direction (0,-1,0), distance 5
                // gives (0,0,0).
                hitPos = ray.origin + ray.direction * closest_distance;
            }
            return polygon;
        }

    }
}
