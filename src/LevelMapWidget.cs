using UnityEngine;

/// <summary>
/// Marks the level/XP widget that the add-XP effect flies to; the effect finds it among its parents
/// and plays the ParticleSystem below it on arrival.
/// </summary>
public class LevelMapWidget : MonoBehaviour
{
}
