using System.Collections.Generic;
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

		// Messages of one kind sent from now on (the listener survives the scene loads).
		protected static List<Message> Record(MessageID id)
		{
			List<Message> got = new List<Message>();
			GameObject go = new GameObject("Recorder" + id);
			Object.DontDestroyOnLoad(go);
			MessageManager.RegisterListener(id, go, m => got.Add(m));
			return got;
		}
	}
}
