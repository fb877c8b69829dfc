using System;
using System.IO;
using System.Runtime.CompilerServices;
using DrabeNia.Modules.Settings;
using DrabeNia.Shared;
using DrabeNia.Shared.Helper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrabeNia.Tests
{
    /// <summary>
    /// Points the application data folder (Paths.Instance) at a new temporary folder before any
    /// test runs, and gives each test its own company folder.
    /// </summary>
    public static class TestAppData
    {
        private static int company = 100;

        [ModuleInitializer]
        internal static void Init()
        {
            var root = Path.Combine(Path.GetTempPath(), "DrabeNiaTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            Environment.SetEnvironmentVariable("APPDATA", root);
        }

        public static Paths Paths => Paths.Instance;

        /// <summary>Selects a new, empty company folder and returns its id.</summary>
        public static int NewCompany()
        {
            company++;
            Paths.CompanyID = company.ToString();
            if (Directory.Exists(Paths.CompanyPath)) Directory.Delete(Paths.CompanyPath, true);
            return company;
        }

        public static CSCrypto Crypto() => new CSCrypto(new GlobalConfig { Key = Convert.FromBase64String("AAECAwQFBgcICQoLDA0ODxAREhMUFRYXGBkaGxwdHh8=") });
    }
}
