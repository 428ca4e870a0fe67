/*
 * Works like the DamageNumberManager-based message controller, but each message is shown by
 * cloning a MessagePopItem template under this transform. The delay between messages comes from 速率
 * instead of a fixed value. Static AddMessage writes into Instance's queue and ignores calls made
 * while no instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using DamageNumbersPro;
using UnityEngine;

public class 新版冒泡消息控制器 : MonoBehaviour
{
    public static 新版冒泡消息控制器 Instance;
    public MessagePopItem PrefabItem;
    public float 速率;

    private void Awake()
    {
        Instance = this;
        // The template stays in the scene inactive so it is never shown itself; clones copy that
        // inactive state, which is why each one is activated after instantiation.
        this.PrefabItem.gameObject.SetActive(false);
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
            yield return new WaitForSeconds(速率);
            if(messageQueue.Count > 0)
            {
                var content = messageQueue.Dequeue();
                var item = GameObject.Instantiate<MessagePopItem>(PrefabItem, this.transform);
                item.gameObject.SetActive(true);
                // Clones are never destroyed here; removing them is left to MessagePopItem or
                // whatever owns this transform.
                item.MyText.text = content;
            }
        }
    }
}
