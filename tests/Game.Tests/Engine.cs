using System;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time, each from a cleared engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Engine
{
	public static void Clear()
	{
		EngineHost.Clear();
	}

	// Runs frames until the condition holds, or at most the given number of frames.
	public static void RunUntil(Func<bool> _done, int _maxFrames = 300)
	{
		for (int i = 0; i < _maxFrames && !_done(); i++)
			EngineHost.Step();
	}
}
