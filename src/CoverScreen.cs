/*
 * A screen whose back button does nothing and which only runs the base update.
 */
using WelteTix;
using UnityEngine;

public class CoverScreen : ScreenBase 
{
	void Start()
	{
	}

    protected override void OnBackButtonPressed()
    {
    }

    protected override void Update()
    {
        base.Update();
    }
}
