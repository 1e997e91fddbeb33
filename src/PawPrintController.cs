/*
 * Collects the PawPrintFade hints registered at start and, while the character screen is showing,
 * counts the time spent there before fading hints in. Removing the last hint disables this
 * component.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// After pawTimeUntilFade seconds on the character screen, fades in one random hint print, or all
/// of them in debug mode, then restarts the count.
/// </summary>
public class PawPrintController : MonoBehaviour
{
    public bool isDebug;
    private float fadeTimer;
    public float pawTimeUntilFade = 60f;
    private List<PawPrintFade> pawPrintFadePool = new List<PawPrintFade>();
    /// <summary>
    /// Cleared when a fade fires and set again straight after it, so the timer counts up from zero
    /// again.
    /// </summary>
    private bool canFade = true;


    private void Update()
    {
        if (ScreenManager.Instance.CurrentScreen == ScreenType.CharacterScreen && pawPrintFadePool.Count > 0 && canFade)
        {
            fadeTimer += Time.deltaTime;
            if (fadeTimer >= pawTimeUntilFade)
            {

                canFade = false;
                fadeTimer = 0f;
                if (isDebug)
                {
                    FadeAll();
                }
                else
                {
                    ChooseAndFade();                    
                }             
            }
        }
    }

    public void AddToPool(PawPrintFade fadeScript)
    {
        pawPrintFadePool.Add(fadeScript);
    }
    public void RemoveFromPool(PawPrintFade fadeScript)
    {
        for (int i = 0; i < pawPrintFadePool.Count; i++)
        {
            // Deactivates every pooled entry on the same GameObject as fadeScript, then removes
            // the script that was passed in from the list.
            if (pawPrintFadePool[i].gameObject == fadeScript.gameObject)
            {
                pawPrintFadePool[i].gameObject.SetActive(false);
            }
        }
        pawPrintFadePool.Remove(fadeScript);
        if (pawPrintFadePool.Count <= 0)
        {
            enabled = false;
        }
    }

    private void ChooseAndFade()
    {
        // The upper bound is exclusive, so any index from 0 to Count - 1 can be picked.
        int rand = Random.Range(0, pawPrintFadePool.Count);
        
        pawPrintFadePool[rand].Fade();
        canFade = true;
    }

    private void FadeAll()
    {
        foreach (PawPrintFade pawPrintFade in pawPrintFadePool)
        {
            pawPrintFade.Fade();
            canFade = true;
        }
    }
}
