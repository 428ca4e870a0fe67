/*
 * Spawns a named effect prefab at a position shifted by its configured Offset, destroys it after
 * that entry's Delay, and can play the entry's clip on one shared AudioSource. The static
 * ShowEffectByName goes through the Instance set in Awake, which also caches the AudioSource.
 * Calls before Awake, or with an unknown name, log an error and spawn nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    public static ExplosionManager Instance;
    public        List<EffectItem>    EffectItemList;
    private       AudioSource          _audioSource;
    public        bool                  EnableAudio;

    private void Awake()
    {
        Instance     = this;
        _audioSource = GetComponent<AudioSource>();
    }

    public static void ShowEffectByName(string effectName, Vector3 effectPosition)
    {
        if (Instance == null)
        {
            Debug.LogErrorFormat("ExplosionManager not found");
            return;
        }

        // The first entry whose 名字 matches is used, so later duplicates are never reached.
        EffectItem effectItem = Instance.EffectItemList.FirstOrDefault(p => p.名字 == effectName);
        if (effectItem == null)
        {
            Debug.LogErrorFormat("爆炸特效找不到：" + effectName);
            return;
        }

        effectPosition += effectItem.Offset;

        GameObject obj = Instantiate(effectItem.预制体, effectPosition, effectItem.预制体.transform.rotation);
        obj.name = "PE_" + effectItem.预制体.name;
        // Destroy is scheduled Delay seconds ahead, so a Delay of 0 removes the effect at the end
        // of the current frame.
        Destroy(obj, effectItem.Delay);

        if (effectItem.AudioClip != null && Instance.EnableAudio)
        {
            // Every effect shares this one AudioSource, so a new clip cuts off any clip still
            // playing.
            Instance._audioSource.clip = effectItem.AudioClip;
            Instance._audioSource.Play();
        }

    }
}

[System.Serializable]
public class EffectItem
{
    public string     名字;
    public GameObject 预制体;
    public Vector3    Offset;
    public float      Delay;
    public AudioClip  AudioClip;
}
