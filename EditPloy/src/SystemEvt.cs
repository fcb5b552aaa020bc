using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Lets plain classes run coroutines on this one host object.
/// The delegates are set in Awake, so the host must exist before anything starts a coroutine.
/// </summary>
public class SystemEvt : MonoBehaviour
{
    public static Action<IEnumerator> StartCoroutineAction;
    public static Func<IEnumerator, Coroutine> StartCoroutineCorouDelgate;
    public static Action<Coroutine> StopCoroutineCorouDelgate;
    public static Action<IEnumerator> StopCorouttineAction;

    void Awake()
    {
        StartCoroutineAction = e => StartCoroutine(e);
        StartCoroutineCorouDelgate = e => StartCoroutine(e);
        // Stopping nothing (null) is allowed, as is an enumerator that never ran here.
        StopCoroutineCorouDelgate = c => { if (c != null) StopCoroutine(c); };
        StopCorouttineAction = e => { if (e != null) StopCoroutine(e); };
    }
}
