/*
 * Queues and runs scheduled tasks in response to game messages. ProcessMessage checks every
 * configured task against each message through EvaluateTask, queues the matches, and then calls
 * RunTasks, which also repeats every three seconds. The head task runs only while the current
 * character is idle, hungry, or tired on the character screen. A task with a delay first starts
 * the Delay coroutine, which stalls the whole queue until it ends. SetTaskAsRan updates and saves
 * the task's counters before its callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScheduledTaskManager : Singleton< ScheduledTaskManager > 
{
	public static ScheduledTaskManager Instance
	{
		get { return mInstance as ScheduledTaskManager; }
		set { mInstance = value; }
	}

	//PlayerPref IDs
	public static string prefIsFirstTime = "SHEDULEDTASK_IS_FIRST_TIME_";
	public static string prefLasTimeCalled = "SHEDULEDTASK_LAST_CALL_TIME";
	public static string prefNumTimesCalled = "SHEDULEDTASK_NUMBER_OF_CALLS";

	public ScheduledTaskConfig sheduledTaskConfig;

	public Queue< ScheduledTask > taskQueue = new Queue< ScheduledTask >();

	public bool isWaitingDelay = false;
	public int currentDelayWait = 0;
	public int targetDelay;

	private int timeStamp;

	void Start() 
	{
		MessageManager.RegisterListener( new Listener( MessageID.CharacterFallAsleep, gameObject, "ProcessMessage" ) );
		MessageManager.RegisterListener( new Listener( MessageID.CharacterWakeUp, gameObject, "ProcessMessage" ) );
		MessageManager.RegisterListener( new Listener( MessageID.OnFinishCharacterGame, gameObject, "ProcessMessage" ) );
		MessageManager.RegisterListener( new Listener( MessageID.OnLevelUp, gameObject, "ProcessMessage" ) );
		MessageManager.RegisterListener( new Listener( MessageID.OnEnterIdleState, gameObject, "ProcessMessage" ) );
		MessageManager.RegisterListener( new Listener( MessageID.OnScreenChanged, gameObject, "ProcessMessage" ) );
		MessageManager.RegisterListener( new Listener( MessageID.OnCharacterTap, gameObject, "ProcessMessage" ) );

		InvokeRepeating("RunTasks", 0.0f, 3.0f);
	}

	void ProcessMessage( Message msg )
	{
		foreach( ScheduledTask task in sheduledTaskConfig.tasks ){
			
			// A task already waiting in the queue is not added twice.
			if( taskQueue.Contains( task ) ){
				continue;
			}
			if( EvaluateTask( msg, task ) ){
				taskQueue.Enqueue( task );
			}
		}
		RunTasks();
	}

	bool EvaluateTask( Message msg, ScheduledTask task )
	{
		if( !task.triggers.Contains( msg.ID ) ){ // check trigger
			return false;
		}
		if( task.minLevel > Player.Instance.Level ){
			return false;
		}
		// A maxOccurrences of zero means no limit.
		if( task.maxOccurrences != 0 ){
			if( task.numberOfTimesCalled >= task.maxOccurrences ){
				return false;
			}
		}

		if( task.isFirstTime ){
			// Play time is floored and divided by 60 in integer math, so firstCallDelay counts in
			// those 60-unit steps: a value of 5 passes once play time reaches 300.
			if( Mathf.FloorToInt( GameModule.Instance.PlayTimeTotal ) / 60 < task.firstCallDelay ){
				return false;
			}
		} else {
			// Example: last call at 600 and interval 10 need 600 / 60 + 10 = 20 steps, so play
			// time 1199 gives 19 and waits while 1200 passes.
			if( Mathf.FloorToInt( GameModule.Instance.PlayTimeTotal ) / 60 < ( task.repeatInterval + task.lastTimeCalled / 60 ) ){
				return false;
			}
		}
		return true;
	}


	void RunTasks()
	{
		if( taskQueue.Count == 0 ){
			return;
		}
		// While a delay runs, nothing in the queue runs.
		if( isWaitingDelay ){ // if task has delay than wait for it
			return;
		}
		ModelEventHandler modelEventHandler = GameModule.CurrentCharacter.GetComponent< ModelEventHandler >();
		if( modelEventHandler.IsInTheIdleState() || modelEventHandler.IsInHungryState() || 
		    ( modelEventHandler.IsInTiredState() && ScreenManager.Instance.ActiveScreen._ScreenType == ScreenType.CharacterScreen ) ){ // only on Idle state or in tired state within character screen

			// Do delay first
			if( taskQueue.Peek().delay > 0 ){
				targetDelay = taskQueue.Peek().delay;
				taskQueue.Peek().delay = 0;
				isWaitingDelay = true;
				StartCoroutine("Delay");
				return;
			}
			// Puts the delay back from targetDelay so the task waits again the next time it is
			// queued.
			if( taskQueue.Peek().hasDelay ){
				taskQueue.Peek().delay = targetDelay; // if one task has delay, sets the delay back
			}

			// The history is saved before the callback is called, after the task leaves the queue.
			SetTaskAsRan( taskQueue.Peek() );
			taskQueue.Dequeue().function();
		}
	}

	// track ran tasks
	void SetTaskAsRan( ScheduledTask task )
	{
		task.isFirstTime = false;
		task.numberOfTimesCalled += 1;
		task.lastTimeCalled = Mathf.FloorToInt( GameModule.Instance.PlayTimeTotal );
		
		PlayerPrefs.SetInt( prefIsFirstTime + task.taskName , 0 ); // 0 == false
		PlayerPrefs.SetInt( prefLasTimeCalled + task.taskName , Mathf.FloorToInt( GameModule.Instance.PlayTimeTotal )  );
		PlayerPrefs.SetInt( prefNumTimesCalled + task.taskName, task.numberOfTimesCalled );
	}

	void OnDestroy()
	{
		MessageManager.UnregisterListeners( gameObject );
	}

	// Delay before playing the selected action on task
	IEnumerator Delay()
	{
		timeStamp = Mathf.FloorToInt( Time.timeSinceLevelLoad );

		while(true){
			if( currentDelayWait >= targetDelay ){
				break;
			}
			currentDelayWait = Mathf.FloorToInt( Time.timeSinceLevelLoad ) - timeStamp;
			yield return null;
		}
		currentDelayWait = 0;
		isWaitingDelay = false;
	}
}
