/*
 * A poolable type that adds no members of its own.
 */
using UnityEngine;

public class FrogScore : Poolable
{
}
