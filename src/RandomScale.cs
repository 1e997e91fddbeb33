/*
 * Waits one second, then stretches the object once to a random X and Y scale, each drawn from 1 up
 * to its max range.
 */
using UnityEngine;
using System.Collections;

public class RandomScale : MonoBehaviour
{
    public float maxRangeX;
    public float maxRangeY;

	void Start ()
    {
        StartCoroutine(Delay());
	}

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1.0f);

        float x = Random.Range(1, maxRangeX);
        float y = Random.Range(1, maxRangeY);
        transform.localScale = new Vector3(x, y, 1.0f);
    }
	
	
}
