/*
 * Parallel test runs are disabled because the PIRATEGAME_DATA variable and the static Host state
 * are shared by the whole process. Dispose resets the host again, then deletes the test's temp
 * data folder with everything in it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a reset host with its own data folder.</summary>
public abstract class GameTest : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "pirategame-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PIRATEGAME_DATA", dataPath);
        Host.log = null;
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
