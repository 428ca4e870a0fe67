using System.Collections;
using DG.Tweening;
using Peppermint.DataBinding;
using UnityEngine;

/// <summary>
/// Fades a top notice out after a delay, then removes its view model from the notice list.
/// </summary>
public class TopAutoDestroy : MonoBehaviour
{
    /// <summary>
    ///     延迟秒数
    /// </summary>
    public float delay = 0.5f;

    public float endValue = 0.5f;

    public float second = 0.5f;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(StartFade());
    }

    private void OnComplete()
    {
        if (gameObject != null)
        {
            顶部冒泡消息视图.Remove((顶部冒泡消息视图.MessageViewModel)gameObject.GetComponent<DataContext>().Source);
        }
    }

    private IEnumerator StartFade()
    {
        yield return new WaitForSeconds(delay);

        var canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            // Without a CanvasGroup there is nothing to fade, so the view model is removed and the
            // object destroyed right after the delay.
            OnComplete();
            Destroy(gameObject);
            yield break;
        }

        // The view model is removed only once the fade to endValue over second seconds completes.
        canvasGroup.DOFade(endValue, second).OnComplete(OnComplete);
    }
}
