/*
 * Queues text messages and shows at most one every 0.1 seconds through DamageNumberManager.Show,
 * using the configured PrefabName and TargetTransform. Awake stores the component in the static
 * Instance so that AddMessage can queue text from anywhere. Calls made while Instance is null are
 * dropped, not buffered. The coroutine started in Start polls the queue for the object's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using DamageNumbersPro;
using UnityEngine;

public class 冒泡消息控制器 : MonoBehaviour
{
    public static 冒泡消息控制器 Instance;
    public string PrefabName;
    public Transform TargetTransform;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CountDown());
    }

    public static void AddMessage(string content)
    {
        if(Instance == null)
        {
            return;
        }
        Instance.messageQueue.Enqueue(content);
    }

    public void 添加消息()
    {
        Debug.LogFormat("添加消息");
        messageQueue.Enqueue("这是测试的一条消息");
    }


    private Queue<string> messageQueue = new Queue<string>();
    IEnumerator CountDown()
    {
        while (true)
        {
            // Only one message leaves per tick, so ten queued messages take about a second to
            // drain.
            yield return new WaitForSeconds(0.1f);
            if(messageQueue.Count > 0)
            {
                var content = messageQueue.Dequeue();
                DamageNumberManager.Show(this.PrefabName, this.TargetTransform, content, 0);
            }
        }
    }
}
