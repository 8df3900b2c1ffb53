/*
 * Gives each test an empty data folder under a unique temp root, with a helper that writes
 * System.ini there. The assembly attribute turns off parallel test runs because the environment
 * variable is shared by the whole process.
 */
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Aegis.Tests
{
    /// <summary>
    /// Points LocalApplicationData at a fresh folder, so System.ini is the test's own.
    /// </summary>
    public class IniFixture : IDisposable
    {
        public readonly string Folder;
        readonly string root = Path.Combine(Path.GetTempPath(), "aegis-tests-" + Guid.NewGuid().ToString("N"));

        public IniFixture()
        {
            Directory.CreateDirectory(root);
            // On Linux and macOS, .NET resolves LocalApplicationData from XDG_DATA_HOME. On
            // Windows, this setting has no effect on that folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BRIVERIA", "AEGIS");
            Directory.CreateDirectory(Folder);
        }

        public string SystemIni
        {
            get { return Path.Combine(Folder, "System.ini"); }
        }

        public void WriteSystemIni(string text)
        {
            File.WriteAllText(SystemIni, text);
        }

        public void Dispose()
        {
            // Recursive delete removes the root and everything the test wrote under it.
            Directory.Delete(root, true);
        }
    }
}
