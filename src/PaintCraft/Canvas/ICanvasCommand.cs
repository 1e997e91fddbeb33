namespace PaintCraft.Canvas
{
	/// <summary>
	/// Provides a contract for any kind of canvas command.
	/// </summary>
	public interface ICanvasCommand
	{
		//----------------------------------------------------------------------
		// Is called before executing an operation.
		void BeforeCommand();

		// Is called after executing an operation.
		void AfterCommand();

		//----------------------------------------------------------------------
		// Undoes an operation.
		void Undo();

		// Repeats an operation.
		void Redo();
	}
}
