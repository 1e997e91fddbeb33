using UnityEngine;

/// <summary>
/// The music box's tutorial: the default tutorial's panels, tapped through to the end.
/// </summary>
public class Tutorial_MusicBox : Tutorial_Default {

}
