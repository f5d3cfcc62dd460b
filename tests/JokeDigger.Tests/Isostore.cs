using System;
using System.IO;
using Xunit;

// App.Current and the current directory belong to the process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JokeDigger.Tests
{
    /// <summary>Each test's own isolated-storage folder, made the current directory as the phone host does.</summary>
    static class Isostore
    {
        public static string New()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jokedigger-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            return folder;
        }
    }
}
