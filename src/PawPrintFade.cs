/*
 * Registers a hint print with the controller when its location item has never been interacted with
 * (a timestamp of 0), and hides it otherwise. Fade restarts the TweenScale and fades alpha to 0.6
 * over 1 s, then to 0 over 2 s.
 */
using UnityEngine;
using System.Collections;

public class PawPrintFade : MonoBehaviour
{
    public PawPrintController pawPrintControllerScript;
    public InteractiveLocationItem interactiveLocationItemScript;

    private void Start()
    {
        if (Player.Instance.LastTimeLocationItemWasInteractedWith(interactiveLocationItemScript.locationID) == 0 )
        {
            pawPrintControllerScript.AddToPool(this);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Fade()
    {
        if (gameObject.activeInHierarchy)
        {
            GetComponent<TweenScale>().ResetToBeginning();
            GetComponent<TweenScale>().PlayForward();
            StartCoroutine(FadeRoutine());            
        }
    }

    private IEnumerator FadeRoutine()
    {
        iTween.FadeTo(gameObject, 0.6f, 1f);
        yield return new WaitForSeconds(1f);
        iTween.FadeTo(gameObject, 0f, 2f);
    }

}
