using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Listeners name these methods as strings, so they are called by name.
	/// </summary>
	public class BusReceiver : MonoBehaviour
	{
		public List<string> Got = new List<string>();

		void WithMessage( Message m )
		{
			Got.Add( "with:" + m.MessageValue );
		}

		void WithoutMessage()
		{
			Got.Add( "without" );
		}

		/// <summary>
		/// Unregisters its own object in the middle of a send.
		/// </summary>
		void UnregisterSelf( Message m )
		{
			Got.Add( "unregister" );
			MessageManager.UnregisterListeners( gameObject );
		}
	}

	public class MessageBusTests : EngineTest
	{
		[Fact]
		public void DeliversByNameToEveryListenerOfTheId()
		{
			var a = new GameObject( "a" ).AddComponent<BusReceiver>();
			var b = new GameObject( "b" ).AddComponent<BusReceiver>();
			MessageManager.RegisterListener( new Listener( MessageID.SoftSave, a.gameObject, "WithMessage" ) );
			MessageManager.RegisterListener( MessageID.SoftSave, b.gameObject, "WithoutMessage" );
			// This HardSave listener must not fire on the SoftSave send.
			MessageManager.RegisterListener( MessageID.HardSave, b.gameObject, "WithMessage" );

			MessageManager.SendToListeners( new Message( null, MessageID.SoftSave, "x" ) );

			Assert.Equal( new[] { "with:x" }, a.Got );
			Assert.Equal( new[] { "without" }, b.Got );
			// The listeners are removed at the end, since the test's objects go with the next
			// reset.
			MessageManager.UnregisterListeners( a.gameObject );
			MessageManager.UnregisterListeners( b.gameObject );
		}

		[Fact]
		public void DelegateListenerGetsTheMessageAndUnregisterStopsIt()
		{
			var go = new GameObject( "d" );
			var got = new List<int>();
			MessageManager.RegisterListener( MessageID.OnLevelUp, go, m => got.Add( m.intMessageValue ) );
			var named = new Listener( MessageID.OnLevelUp, go, "Nothing" );
			MessageManager.RegisterListener( named );
			// Unregistering that same Listener removes only it and leaves the delegate.
			MessageManager.UnregisterListener( named );

			MessageManager.SendToListeners( new Message( go, MessageID.OnLevelUp, 3 ) );
			// Unregistering by object also removes delegate listeners, so 4 is never received.
			MessageManager.UnregisterListeners( go );
			MessageManager.SendToListeners( new Message( go, MessageID.OnLevelUp, 4 ) );

			Assert.Equal( new[] { 3 }, got );
		}

		[Fact]
		public void DestroyedTargetGetsNothingAndUnregisteringDuringSendIsSafe()
		{
			var dead = new GameObject( "dead" ).AddComponent<BusReceiver>();
			var first = new GameObject( "first" ).AddComponent<BusReceiver>();
			var second = new GameObject( "second" ).AddComponent<BusReceiver>();
			MessageManager.RegisterListener( MessageID.SaveComplete, dead.gameObject, "WithMessage" );
			MessageManager.RegisterListener( MessageID.SaveComplete, first.gameObject, "UnregisterSelf" );
			MessageManager.RegisterListener( MessageID.SaveComplete, second.gameObject, "WithMessage" );
			Object.DestroyImmediate( dead.gameObject );

			// The second send finds first already gone; a null value is added as an empty string.
			MessageManager.SendToListeners( MessageID.SaveComplete, null );
			MessageManager.SendToListeners( MessageID.SaveComplete, null );

			Assert.Equal( new[] { "unregister" }, first.Got );
			// second is reached in the very send in which first unregistered itself.
			Assert.Equal( new[] { "with:", "with:" }, second.Got );
			MessageManager.UnregisterListeners( second.gameObject );
		}
	}
}
