/*
 * Gives each caller its own new, empty folder under the system temp path, named by a fresh GUID.
 */
using System;
using System.IO;

namespace SDK.Tests
{
    internal static class TestPaths
    {
        internal static string NewTempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sdk-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
