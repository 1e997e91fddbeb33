/*
 * Passes a delegate's method name to Unity's string-based StartCoroutine, StopCoroutine and
 * Invoke, so callers can name the method without a string literal.
 */
using UnityEngine;
using System.Collections;

public class CoolMonoBehaviour : MonoBehaviour
{
    public void StartCoroutine(System.Func<IEnumerator> method)
    {
        StartCoroutine(method.Method.Name);
    }
    public void StopCoroutine(System.Func<IEnumerator> method)
    {
        StopCoroutine(method.Method.Name);
    }
    public void Invoke(System.Action method, float time)
    {
        Invoke(method.Method.Name, time);
    }
}
