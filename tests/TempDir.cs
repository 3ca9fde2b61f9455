/*
 * Gives each test its own empty folder under the system temp path and deletes it, with its
 * contents, on disposal.
 */
using System;
using System.IO;

namespace Tests
{
    /// <summary>A fresh folder a test writes into, removed afterwards.</summary>
    public sealed class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string File(string name) { return System.IO.Path.Combine(Path, name); }

        /// <summary>
        /// Recursive delete; an IOException, such as from a file still open, is ignored.
        /// </summary>
        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
    }
}
