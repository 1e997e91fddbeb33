/*
 * Estimates how fast the last touch or mouse position moves. FixedUpdate writes each step's
 * distance into a five-slot ring buffer, and the getters sum that window.
 */
using UnityEngine;

public class InputUtility : AutoCreateSingleton<InputUtility>
{
    public static InputUtility Instance
    {
        get { return mInstance as InputUtility; }
        set { mInstance = value; }
    }

    private const int numPositions = 5;

    private int cyclicIndex;
    private float[] deltas = new float[numPositions];
    private Vector2 lastMousePos = Vector2.zero;

    public void FixedUpdate()
    {
        deltas[cyclicIndex] = (lastMousePos - UICamera.lastTouchPosition).magnitude;
        lastMousePos = UICamera.lastTouchPosition;
        // Wrapping the index keeps only the newest five distances.
        cyclicIndex = (++cyclicIndex) % numPositions;
    }

    public float GetTouchMoveSpeed()
    {
        // This averages over the window. For example, a total of 10 units across five 0.02 s steps
        // gives 100 units per second.
        return GetTouchMoveDist() / (numPositions * Time.fixedDeltaTime);
    }

    public float GetTouchMoveDist()
    {
        float amount = 0f;
        for (int i = 0; i < numPositions; ++i)
        {
            amount += deltas[i];
        }
        return amount;
    }

}
