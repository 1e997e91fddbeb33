using System;

/// <summary>
/// Use this when you want to pass in a special "state" or "data" to the screen manager
/// </summary>
public class ScreenState : IEquatable<ScreenState>
{
	/// <summary>
	/// This is our "state". 
	/// also known as the "data"
	/// </summary>
	public int data;	
	public bool cancelBackgroundMusic = false;

	/// <summary>
	/// data's meaning is decided by the screen that receives it.
	/// </summary>
	public ScreenState(int data, bool cancelBackgroundMusic = false)
	{
        this.data = data;
		this.cancelBackgroundMusic = cancelBackgroundMusic;
	}

	#region Equatable Implementation
	public virtual bool Equals(ScreenState other)
	{
		// Two states are equal only when both the data and the music flag match.
		if (other == null) 
		{
			return false;
		}

		return (other.data == this.data) && (other.cancelBackgroundMusic == this.cancelBackgroundMusic);
	}
	#endregion
}
