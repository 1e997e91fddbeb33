/*
 * Per-category console logging: Info and Warning log only when the category is enabled, while
 * Error always logs. The flags load lazily on first use; debug builds read them from PlayerPrefs,
 * and otherwise all start off.
 */
using UnityEngine;

namespace WelteTix
{
	public static class DebugLog 
	{
		#region Members
		private static void Init()
		{
			// Array is sized by DebugType.Num, so every type value below Num has a slot.
			enabledTypes = new bool[(int)DebugType.Num];
			if( GameModule.DebugBuild )
			{
				for( int i = 0; i < (int)DebugType.Num; ++i )
				{
					DebugType type = (DebugType)i;
					// A missing key reads as 0, so a category that was never set stays off.
					enabledTypes[(int)type] = PlayerPrefs.GetInt( GetPlayerPrefString( type ), 0 ) != 0;
				}
			}
		}
		#endregion

		#region Helpers
		private static string GetPlayerPrefString( DebugType type )
		{
			// The key is "DebugLog_" plus the enum name, for example DebugLog_Timer for
			// DebugType.Timer.
			return string.Format( "DebugLog_{0}", type.ToString() );
		}
		#endregion

		#region Public
		public static bool GetEnabled( DebugType type )
		{
			if( enabledTypes == null )
			{
				Init();
			}

			return enabledTypes[(int)type];
		}

		public static void SetEnabled( DebugType type, bool enabled )
		{
			if( enabledTypes == null )
			{
				Init();
			}

			// Written and saved at once, so the choice survives restarts; only debug builds read
			// it back in Init.
			PlayerPrefs.SetInt( GetPlayerPrefString( type ), enabled ? 1 : 0 );
			PlayerPrefs.Save();
			enabledTypes[(int)type] = enabled;
		}
		
		public static void Info( string message, DebugType type = DebugType.General )
		{
			if( GetEnabled( type ) )
			{
				message = string.Format( "{0}: {1}", type.ToString(), message );
				Debug.Log( message );
			}
		}
		
		public static void Warning( string message, DebugType type = DebugType.General )
		{
			if( GetEnabled( type ) )
			{
				message = string.Format( "{0}: {1}", type.ToString(), message );
				Debug.LogWarning( message );
			}
		}
		
		public static void Error( string message, DebugType type = DebugType.General )
		{
			message = string.Format( "{0}: {1}", type.ToString(), message );
			Debug.LogError( message );
		}
		#endregion
		
		#region Private members
		private static bool[] enabledTypes = null;
		#endregion
	}
}
