using Calbedex.Plugins.Revit;
using Mitetro.Revit;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part006Tests
    {
        [Fact]
        public void The_add_in_settings_are_the_migration_settings_with_their_size_limits_and_the_base_defaults()
        {
            var migration = Assert.IsType<MigrationSettings>(Settings.Instance);

            Assert.Same(migration, MigrationSettings.Instance);
            Assert.Equal(10_000_000, migration.KayerFilesMaxSize);
            Assert.Equal(20_000_000, migration.ModelFilesMaxSize);
            Assert.True(migration.WriteDC3);
            Assert.False(migration.WriteRFA);
        }
    }
}
