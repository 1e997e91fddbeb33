using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Each test starts from the engine stand-in's reset: no objects, no scenes, time 0, fresh PlayerPrefs.
	public abstract class EngineTest
	{
		protected EngineTest()
		{
			EngineHost.Reset();
		}
	}
}
