/*
 * Toggles groups of GameObjects by channel. Start gathers all targets into an ActiveStateModifier,
 * then activates each config's targets when its lower-cased value contains the lower-cased
 * JavaManager.ChannelType and deactivates them otherwise. Setting StringValue turns all targets
 * off, then on for the config whose value matches exactly, and applies it; asm exists only after
 * Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peppermint.DataBinding;

/// <summary>
/// 渠道选择器
/// </summary>
public class ChannelSelector : MonoBehaviour
{
    [HideInInspector]
    public string enumType = "ChannelType1";
    public Config[] configs;

    [Serializable]
    public class Config
    {
        [EnumNamePopup("enumType")] 
        public string value;
        public GameObject[] targets;
    }

    public string StringValue
    {
        set
        {
            asm.SetAll(false);
            Config config = Array.Find(configs, x => x.value == value);
            if (config != null) asm.SetRange(config.targets, true);
            asm.Apply();
        }
    }

    ActiveStateModifier asm;

    void Start()
    {
        string channelType = JavaManager.ChannelType.ToLower();

        asm = new ActiveStateModifier();
        foreach (Config config in configs)
        {
            asm.AddRange(config.targets);
        }
        asm.Init();

        foreach (Config config in configs)
        {
            // A target listed in several configs ends in the state set by the last one.
            var sameChannel = config.value.ToLower().Contains(channelType);
            foreach (GameObject gameobject in config.targets)
            {
                if (sameChannel)
                {
                    gameobject.SetActive(true);
                }
                else
                {
                    gameobject.SetActive(false);
                }
            }
        }
    }
}
