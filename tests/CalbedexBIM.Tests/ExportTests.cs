using System;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class ExportTests
    {
        // The box export's settings: the wizard's session reads, from the document, which kinds
        // of views the model holds (the sample has a sheet and no schedule), and hands the
        // document only to the thread the session was set up on.
        [Fact]
        public void The_export_session_reads_which_view_kinds_the_model_holds()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var session = new BoxUpload.UploadSession();

            session.Initialize(doc);

            Assert.True(session.IncludesWorksets);
            Assert.False(session.IncludesLinks);
            Assert.Same(doc, session.GetDocument());
            Exception error = null;
            var other = new Thread(() => error = Record.Exception(() => session.GetDocument()));
            other.Start();
            other.Join();
            Assert.IsType<InvalidOperationException>(error);
            // A schedule counts as the other kind.
            session.Initialize(RevitSession.OpenEdited(model => model.Replace("</model>", "<element id=\"60\" class=\"ViewSchedule\" name=\"Doors\" viewType=\"Schedule\" /></model>")).ActiveUIDocument.Document);
            Assert.True(session.IncludesLinks);
        }

        // A comment's camera is the active 3-D view's: an orthographic view's extent is the
        // smaller half of the shown area (across the view's up and right directions), centred
        // between the zoom corners and taken to site metres; a perspective view gets 45 degrees.
        // Both take the window's width over its height.
        [Fact]
        public void A_comment_takes_the_active_3D_views_camera_extent_and_section_box()
        {
            var ui = RevitSession.Open().ActiveUIDocument;
            ui.ActiveView = (View)ui.Document.GetElement(new ElementId(22));
            var window = ui.GetOpenUIViews().Single(v => v.ViewId.IntegerValue == 22);
            window.WindowRectangle = new Rectangle(0, 0, 1600, 1000);
            window.ZoomAndCenterRectangle(new XYZ(0, 0, 0), new XYZ(20, 10, 0));

            var builder = new SnapshotTypes.BoxCommentLocationBuilder();
            ViewExporter.SetCameraState(builder, ui);
            var model = builder.ToModel();

            Assert.Equal(CameraProjectionTypeEnum.Orthographic, model.CameraProjectionType);
            Assert.Equal(5, model.ViewToWorldScale);
            Assert.Equal(1.6, model.AspectRatio);
            Assert.True(new XYZ(model.ViewPoint.X, model.ViewPoint.Y, model.ViewPoint.Z).IsAlmostEqualTo(new XYZ(10, 0, -5) * 0.3048), model.ViewPoint.X + " " + model.ViewPoint.Y + " " + model.ViewPoint.Z);

            var orthographic = model;
            ((View3D)ui.ActiveView).ToggleToPerspective();
            ViewExporter.SetCameraState(builder, ui);
            model = builder.ToModel();
            Assert.Equal(CameraProjectionTypeEnum.Perspective, model.CameraProjectionType);
            // The perspective camera stands where the orthographic one did, looking the same way.
            Assert.Equal(new[] { orthographic.ViewPoint, orthographic.Direction, orthographic.UpVector }.Select(v => v.X + " " + v.Y + " " + v.Z), new[] { model.ViewPoint, model.Direction, model.UpVector }.Select(v => v.X + " " + v.Y + " " + v.Z));
            Assert.Equal(45, model.FieldOfView);
            Assert.Equal(1.6, model.AspectRatio);

            // An active section box gives six outward planes, each through its face, in site
            // metres (the model's Z is the site's Y, its Y the site's -Z); without one, none.
            ViewExporter.SetClippingPlanes(builder, ui);
            Assert.Empty(builder.ClippingPlanes);
            ((View3D)ui.ActiveView).SetSectionBox(new BoundingBoxXYZ { Min = new XYZ(1, 2, 3), Max = new XYZ(11, 7, 5), Transform = new Transform { Origin = new XYZ(0, 0, 10) } });
            ViewExporter.SetClippingPlanes(builder, ui);
            var planes = new[,] { { 1, 10, 0, -1, 0, 0 }, { 11, 10, 0, 1, 0, 0 }, { 0, 10, -2, 0, 0, 1 }, { 0, 10, -7, 0, 0, -1 }, { 0, 13, 0, 0, -1, 0 }, { 0, 15, 0, 0, 1, 0 } };
            Assert.Equal(6, builder.ClippingPlanes.Count);
            for (int i = 0; i < 6; i++)
            {
                var plane = builder.ClippingPlanes[i];
                Assert.True(new XYZ(plane.Location.X, plane.Location.Y, plane.Location.Z).IsAlmostEqualTo(new XYZ(planes[i, 0], planes[i, 1], planes[i, 2]) * 0.3048, 1e-9), "location " + i);
                Assert.True(new XYZ(plane.Direction.X, plane.Direction.Y, plane.Direction.Z).IsAlmostEqualTo(new XYZ(planes[i, 3], planes[i, 4], planes[i, 5]), 1e-9), "direction " + i);
            }
        }

        // The IFC upload's drawing step (ExportUtilities.ExportHandler, which IFCToBox hands the
        // upload page's files to) exports only a drawing that the session's box files list; any
        // other is refused before anything is exported.
        [Fact]
        public void The_upload_refuses_a_drawing_that_its_box_files_do_not_list()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var exporter = new ExportUtilities.ExportHandler(CADServiceCommandsCADProgramEnum.Revit, "1.0", "2021", doc);
            var session = new UploadSession { UploadModel = new ExportContext { Building = new PluginCore.Shared.Models.BuildingModel { ExternalID = "building" } }, PririLorFiles = new System.Collections.Generic.List<PririLorFile> { new PririLorFile { ExternalID = "d1" } } };

            using (var package = new ExportPackage())
            {
                var result = exporter.ExportDrawingFile(package, session, new PluginCore.Upload.RPC.Models.PluginWeb_File { ExternalID = "d0", ViewID = "30" });

                Assert.Equal(new[] { PluginCore.Upload.RPC.Models.ExportStatus.FAILED.ToString(), SettingsCatalog.Translate(StringResolver.Decode(344071471)) }, new[] { result.Status.ToString(), result.Message });
            }
        }

        // The IFC upload's model step (ExportHandler.OnModelFileStarted) adds the room file only for
        // a model that is not the site's surroundings model and whose views carry rooms: neither a
        // surroundings model with rooms nor another model without rooms gets one. (The room file
        // itself is not written here: the room writers' culture is a hidden string.)
        [Fact]
        public void The_upload_adds_no_room_file_for_a_surroundings_model_or_a_model_without_rooms()
        {
            var exporter = new ExportUtilities.ExportHandler(CADServiceCommandsCADProgramEnum.Revit, "1.0", "2021", RevitSession.Open().ActiveUIDocument.Document);
            foreach (bool surroundings in new[] { true, false })
            {
                var model = new ExportContext { Building = new PluginCore.Shared.Models.BuildingModel { ExternalID = "building" } };
                model.SetIsDirty(surroundings);
                model.SetHasErrors(surroundings);
                using (var package = new ExportPackage())
                {
                    exporter.OnModelFileStarted(package, new ViewPortBinding { UploadModel = model });

                    Assert.Empty(package.Items);
                }
            }
        }
}
}
