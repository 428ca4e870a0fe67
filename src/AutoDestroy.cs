/*
 * After delay seconds, a coroutine destroys the object if it lacks a CanvasGroup; otherwise
 * DOTween fades its alpha to endValue over second seconds and, on completion, removes the bound
 * message view model from 冒泡消息视图.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoDestroy : MonoBehaviour
{
    public float second = .5f;
    public float endValue = 0.5f;
    public float delay = 0.5f;

    void Awake()
    {
    }

    void Start()
    {
        StartCoroutine(StartFade());
    }

    private void OnComplete()
    {
        if (gameObject != null)
        {
            冒泡消息视图.Remove((冒泡消息视图.MessageViewModel) GetComponent<Peppermint.DataBinding.DataContext>().Source);
        }
    }

    IEnumerator StartFade()
    {
        yield return new WaitForSeconds(delay);
        CanvasGroup cg = GetComponent<CanvasGroup>();

        if (cg == null)
        {
            Destroy(gameObject);
            yield break;
        }

        cg.DOFade(endValue, second).OnComplete(OnComplete);
    }
}
