using System;
using System.IO;
using Calbedex.Plugins.Revit;
using Mitetro.Revit;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part006Tests
    {
        // The add-in's settings (Settings.Instance, which the model export reads) are 006's
        // MigrationSettings, the one subclass: what is saved goes to the user's file and comes back
        // on the next start with the subclass's own values; an empty user file is read as no
        // settings, and the defaults apply.
        [Fact]
        public void Saved_settings_come_back_from_the_users_file_and_an_empty_file_gives_the_defaults()
        {
            // Other test runs on this machine share the user's file: this run takes a user folder of
            // its own (Mono finds it through XDG_CONFIG_HOME).
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string file = Path.Combine(Directory.CreateDirectory(folder).FullName, "CalbedexBIM.xml");
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                File.Delete(file);
                Settings.Instance = null;
                var first = Assert.IsType<MigrationSettings>(Settings.Instance);
                Assert.Same(first, MigrationSettings.Instance);
                first.ModelFilesMaxSize = 5;
                first.AllowTwoSidedPolygons = false;
                first.Save();

                Settings.Instance = null;
                var again = MigrationSettings.Instance;
                Assert.NotSame(first, again);
                Assert.Equal(5, again.ModelFilesMaxSize);
                Assert.False(again.AllowTwoSidedPolygons);

                File.WriteAllText(file, string.Empty);
                Settings.Instance = null;
                Assert.Equal(20_000_000, MigrationSettings.Instance.ModelFilesMaxSize);
                Assert.True(Settings.Instance.AllowTwoSidedPolygons);
            }
            finally
            {
                if (kept == null) File.Delete(file);
                else File.WriteAllText(file, kept);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Settings.Instance = null;
            }
        }
    }
}
