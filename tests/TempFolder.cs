using System;
using System.IO;

namespace Raylib.Tests
{
    /// <summary>
    /// A fresh folder for each test, removed afterwards.
    /// </summary>
    public abstract class TempFolder : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "raylib_" + Guid.NewGuid().ToString("N"));

        protected TempFolder() { Directory.CreateDirectory(dir); }
        public virtual void Dispose() { Directory.Delete(dir, true); }
        protected string F(string name) { return Path.Combine(dir, name); }
    }
}
