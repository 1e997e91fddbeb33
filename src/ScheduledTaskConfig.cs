/*
 * Builds the scheduled task list from a CSV config, binding each row's task name to a callback
 * registered in SetupFunctions. Each row supplies allowed characters, an optional delay,
 * first-call delay, repeat interval, maximum occurrences, minimum level and six trigger flags.
 * Saved call history is then restored from PlayerPrefs using the key prefixes ScheduledTaskManager
 * defines, and ScheduledTaskManager reads the resulting tasks list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScheduledTaskConfig : ConfigMonoBehaviour 
{
	public Dictionary<string, ScheduledTask.VoidTaskDelegate> functionsToCall = new Dictionary<string, ScheduledTask.VoidTaskDelegate>();
	public List< ScheduledTask > tasks = new List<ScheduledTask>();

	public override ConfigFileType GetConfigFileType()
	{
		return ConfigFileType.ScheduledTaskConfig;
	}
	
	protected override void Awake()
	{
		// The name table is filled before the base class's Awake runs.
		SetupFunctions();
		base.Awake();
	}

	void SetupFunctions()
	{
		// Clearing first keeps Dictionary.Add from throwing on duplicate keys if this runs again.
		functionsToCall.Clear();
		functionsToCall.Add( "AskForRating", ScreenManager.Instance.ShowRateMe );
		functionsToCall.Add( "ShowDailyAfterInteraction", ShowDailyAfterFirstInteraction );
		functionsToCall.Add( "DebugCall", DebugTask);
	}
	public void ShowDailyAfterFirstInteraction()
	{
		// don't show if runs is not 0
		if (GameModule.Instance.Runs != 0)
			return;

		ScreenManager.Instance.SetDailyRewardScreen();
	}
	protected override void SetConfig( ConfigFile.CSVData data )
	{
		if( tasks == null ){
			tasks = new List<ScheduledTask>();
		}
		tasks.Clear();

		string rawData; int val; bool boolVal;
		for( int row = 0; row < data.numRows; row++ ){

			ScheduledTask task = new ScheduledTask();
			
			data.GetStringValue( 0, row, out rawData );
			task.taskName = rawData;
			// The name in column 0 must be a key in functionsToCall; an unknown name throws
			// KeyNotFoundException and stops the load.
			task.function = functionsToCall[task.taskName];
			
			data.GetEnumListValue< CharacterType >( 1, row, ref task.allowedCharacters );
			data.GetIntValue( 4, row, out val );

			task.delay = val;
			// hasDelay records that the task had a delay, because the manager zeroes delay while
			// waiting and later puts it back.
			if( val > 0 ){
				task.hasDelay = true; // for delay checking
			}

			data.GetIntValue( 5, row, out val );
			task.firstCallDelay = val;

			data.GetIntValue( 6, row, out val );
			task.repeatInterval = val;

			data.GetIntValue( 7, row, out val );
			task.maxOccurrences = val;

			data.GetIntValue( 8, row, out val );
			task.minLevel = val;

			data.GetBoolValue( 9, row, out boolVal );
			// Each true flag in columns 9–14 adds one message that can queue this task.
			if( boolVal ){
				task.triggers.Add( MessageID.OnEnterIdleState );
			}
			
			data.GetBoolValue( 10, row, out boolVal );
			if( boolVal ){
				task.triggers.Add( MessageID.OnFinishCharacterGame );
			}
			
			data.GetBoolValue( 11, row, out boolVal );
			if( boolVal ){
				task.triggers.Add( MessageID.CharacterFallAsleep );
			}
			
			data.GetBoolValue( 12, row, out boolVal );
			if( boolVal ){
				task.triggers.Add( MessageID.CharacterWakeUp );
			}
			
			data.GetBoolValue( 13, row, out boolVal );
			if( boolVal ){
				task.triggers.Add( MessageID.OnLevelUp );
			}
			
			data.GetBoolValue( 14, row, out boolVal );
			if( boolVal ){
				task.triggers.Add( MessageID.OnCharacterTap );
			}
			
			// Saved state is applied after the config values, so history survives reloads.
			RestoreDataFromPrefs( task );			
			tasks.Add( task );
		}
	}

	void RestoreDataFromPrefs( ScheduledTask task )
	{
		// With no saved key the task counts as first-time; last call time and call count then stay
		// at zero.
		if( PlayerPrefs.HasKey( ScheduledTaskManager.prefIsFirstTime + task.taskName ) ){
			task.isFirstTime = Convert.ToBoolean( PlayerPrefs.GetInt( ScheduledTaskManager.prefIsFirstTime + task.taskName ) );
		}else{
			task.isFirstTime = true;
		}		
		if( PlayerPrefs.HasKey( ScheduledTaskManager.prefLasTimeCalled + task.taskName ) ){
			task.lastTimeCalled = PlayerPrefs.GetInt( ScheduledTaskManager.prefLasTimeCalled + task.taskName );
		}
		if( PlayerPrefs.HasKey( ScheduledTaskManager.prefNumTimesCalled + task.taskName ) ){
			task.numberOfTimesCalled = PlayerPrefs.GetInt( ScheduledTaskManager.prefNumTimesCalled + task.taskName );
		}
	}

	/// <summary>
	/// Matches enum names as lower-case substrings of the text; "anycharacter" adds AnyCharacter
	/// alone and stops.
	/// </summary>
	void ParseCharacterList( string data, ScheduledTask task )
	{
		data = data.ToLower();

		if( data.Contains( "anycharacter" ) ){
			task.allowedCharacters.Add( CharacterType.AnyCharacter );
			return;
		}

		foreach( CharacterType ct in Enum.GetValues(typeof(CharacterType)) ){

			if( data.Contains( ct.ToString().ToLower() ) ){
				task.allowedCharacters.Add( ct );
			}
		}
	}
	
	void DebugTask()
	{
	}
}
