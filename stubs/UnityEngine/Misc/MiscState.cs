// Stand-in for Unity's engine: the stand-in-only reset of the static state kept by the types in this folder (for EngineHost.Reset).
namespace UnityEngine
{
	internal static class MiscState
	{
		internal static void Reset()
		{
			Random.InitState(0);
			Debug.StandInReleaseBuild = true;
			Screen.width = 1280;
			Screen.height = 720;
			Screen.dpi = 160f;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			GUI.enabled = true;
			GUI.skin = null;
			QualitySettings.antiAliasing = 0;
			QualitySettings.SetQualityLevel(0);
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			LayerMask.ResetState();
			Shader.ResetState();
			RenderTexture.ResetState();
		}
	}
}
