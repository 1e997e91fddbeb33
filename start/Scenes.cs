using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameStart
{
	// The scenes and prefabs that the host (Unity) would hold: each builds the objects the code reads,
	// with the inspector values it needs, and no more.
	public static class Scenes
	{
		public const string First = "First";

		public static void Register()
		{
			EngineHost.RegisterScene( First, () => { } );
		}

		public static void LoadFirst()
		{
			SceneManager.LoadScene( First );
		}
	}
}
