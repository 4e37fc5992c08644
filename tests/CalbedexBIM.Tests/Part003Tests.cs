using Plugin.Interopability;
using PluginCore.RPC;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part003Tests
    {
        [Fact]
        public void Comment_location_builder_gives_the_model_the_orthographic_camera_s_scale_and_vectors()
        {
            var builder = new ExternalEventHosts.BoxCommentLocationBuilder();
            builder.view = new OrthographicCamera(new CameraFrame(new Vector32(1, 2, 3), new Vector32(0, 1, 0), new Vector32(0, 0, 1)), 1.5, 20);

            BoxCommentLocationModel model = builder.ToModel();

            Assert.Equal(CameraProjectionTypeEnum.Orthographic, model.CameraProjectionType);
            Assert.Equal(20, model.ViewToWorldScale);
            Assert.Equal(1.5, model.AspectRatio);
            Vector32 eye = builder.view.GetPrimaryValue(), up = builder.view.GetTertiaryValue();
            Assert.Equal(new[] { eye.X, eye.Y, eye.Z }, new[] { model.ViewPoint.X, model.ViewPoint.Y, model.ViewPoint.Z });
            Assert.Equal(new[] { up.X, up.Y, up.Z }, new[] { model.UpVector.X, model.UpVector.Y, model.UpVector.Z });
            Assert.Same(builder.selectedElements, model.SelectedElements);
        }

        [Fact]
        public void Comment_location_builder_without_a_view_gives_no_projection_and_zero_vectors()
        {
            BoxCommentLocationModel model = new ExternalEventHosts.BoxCommentLocationBuilder().ToModel();

            Assert.Equal(CameraProjectionTypeEnum.None, model.CameraProjectionType);
            Assert.Equal(new double[] { 0, 0, 0 }, new[] { model.Direction.X, model.Direction.Y, model.Direction.Z });
            Assert.Equal(0, model.BuildingID);
        }
    }
}
