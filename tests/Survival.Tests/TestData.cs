using System;
using System.IO;

namespace Survival.Tests
{
    /// <summary>A fresh folder for a game's persistent data.</summary>
    public static class TestData
    {
        public static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "survival-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
