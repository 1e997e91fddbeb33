/*
 * Passes enable and value calls to a time counter and a food counter. Calls to the time counter
 * are null-checked, but calls to the food counter are not, so foodCounter must be assigned.
 */
using UnityEngine;


public class MiniGameCounters : MonoBehaviour
{
    public MiniGameTimeCounter TimeCounter;
    public MiniGameFoodCounter foodCounter;
 

	void Awake ()
	{

	}


    public void EnableTimeCounter(bool onOff)
    {
        if (TimeCounter != null)
        {
            NGUITools.SetActive(TimeCounter.gameObject, onOff);
        }
    }


    public void EnableFoodCounter(bool onOff)
    {
        NGUITools.SetActive(foodCounter.gameObject, onOff);
    }


    public void SetTime(float time)
    {
        if (TimeCounter != null)
        {
            TimeCounter.SetTime(time);
        }
    }


    public void SetFood(int food, int maxFood)
    {
        foodCounter.SetFood(food, maxFood);
    }
}
