using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts a fresh engine with its own empty data folder and does the host's part itself.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "petgame-test-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineHost.Echo = false;
            EngineHost.Start(DataFolder);
        }

        public void Dispose()
        {
            EngineHost.Start(DataFolder);
            Directory.Delete(DataFolder, true);
        }
    }
}
