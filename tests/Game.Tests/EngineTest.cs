using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time, each on a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest {
	protected EngineTest() {
		Engine.Reset();
		Engine.EchoLogs = false;
	}

	protected static string[] Errors() {
		return Engine.Logs.Where(l => l.Type == LogType.Error || l.Type == LogType.Exception).Select(l => l.Message).ToArray();
	}
}
