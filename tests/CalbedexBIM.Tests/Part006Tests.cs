using Calbedex.Plugins.Revit;
using Mitetro.Revit;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part006Tests
    {
        [Fact]
        public void The_add_in_settings_are_the_migration_settings()
        {
            var migration = Assert.IsType<MigrationSettings>(Settings.Instance);

            Assert.Same(migration, MigrationSettings.Instance);
        }
    }
}
