/*
 * Raises the static OnTick callback about once per second, starting from Start, for as long as
 * this component's coroutine keeps running.
 */
using System;
using System.Collections;
using UnityEngine;

public class HeartManager : MonoBehaviour
{
    public static Action OnTick;

    void Start()
    {
        StartCoroutine(Tick());
    }

    IEnumerator Tick()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            OnTick?.Invoke();
        }
    }
}
