using System;
using UnityEngine;

namespace GameStart
{
	// Does what Unity does when the game is launched: registers the scenes and prefabs that the code loads by
	// name, loads the first scene and runs the frame loop. The game's own code does the rest.
	public static class Program
	{
		public static int Main( string[] args )
		{
			int frames = 300;
			for( int i = 0; i < args.Length - 1; i++ )
			{
				if( args[i] == "--frames" )
				{
					frames = int.Parse( args[i + 1] );
				}
			}
			Run( frames );
			return 0;
		}

		public static void Run( int frames )
		{
			Scenes.Register();
			Scenes.LoadFirst();
			for( int i = 0; i < frames && !EngineHost.HasQuit; i++ )
			{
				EngineHost.RunFrame();
			}
			if( !EngineHost.HasQuit )
			{
				Application.Quit();
				// The game's quit path cancels the first quit, saves, then quits on SaveComplete.
				EngineHost.RunUntil( () => EngineHost.HasQuit, 300 );
			}
			Debug.Log( "Stopped after " + EngineHost.FrameCount + " frames" );
		}
	}
}
