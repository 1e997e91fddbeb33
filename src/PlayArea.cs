/*
 * Holds inspector-assigned arrays of play area objects and spawn position objects.
 */
using UnityEngine;

public class PlayArea : MonoBehaviour
{
    public GameObject[] playAreas;
    public GameObject[] spawnPositions;
}
