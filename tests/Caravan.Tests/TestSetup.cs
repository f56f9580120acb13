using System;
using System.IO;
using UnityEngine;
using Xunit;

// The Unity stand-in keeps one scene and one clock: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Caravan.Tests
{
    /// <summary>
    /// Base of the tests: a fresh scene, a data folder of its own and the frame loop at frame 0.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath;

        protected EngineTest()
        {
            Engine.Reset();
            dataPath = Path.Combine(Path.GetTempPath(), "caravan-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Engine.DataPath = dataPath;
        }

        /// <summary>Steps the frame loop for the given number of frames.</summary>
        protected static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step(deltaTime);
            }
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
