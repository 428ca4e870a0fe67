/*
 * Checks the effect singletons and helpers. ExplosionManager must spawn a named effect at 首页视图's
 * position plus its offset and remove it after its delay. DamageNumberManager, LightningManager
 * and NameManager must answer their static calls, and HeartManager must raise OnTick once per
 * second. The EpicToonFX helpers must act within their first second.
 */
using System;
using System.Collections.Generic;
using DamageNumbersPro;
using DigitalRuby.ThunderAndLightning;
using EpicToonFX;
using Hope.Common.Code;
using UnityEngine;
using Xunit;
using static DialogTests;

public class EffectTests : GameTest
{
    [Fact]
    public void EffectManagersSpawnWhatTheirCallsName()
    {
        Create<NetworkFactory>();
        Create<GameManager>();
        Create<首页视图>().transform.position = new Vector3(1, 2, 0);
        var boom = new GameObject("爆炸");
        // The spawn "PE_爆炸" must sit at (1,2,0) + (0,1,0) = (1,3,0) and, with Delay 1, be gone
        // after 1.1 s.
        Make<ExplosionManager>(m => m.EffectItemList = new List<EffectItem> { new EffectItem { 名字 = "物理攻击", 预制体 = boom, Offset = new Vector3(0, 1, 0), Delay = 1 } });
        Push(EventCode.ShowVfx, (1, "物理攻击"));
        Assert.Equal(new Vector3(1, 3, 0), GameObject.Find("PE_爆炸").transform.position);
        Engine.RunSeconds(1.1f);
        Assert.Null(GameObject.Find("PE_爆炸"));

        var number = new GameObject("技能名字");
        number.SetActive(false);
        var gui = number.AddComponent<DamageNumberGUI>();
        Make<DamageNumberManager>(m => m.PrefabList = new List<DamageNumberGUI> { gui });
        var target = new GameObject("目标").transform;
        // Show picks the prefab by name and fills the left text only, with the number part
        // switched off.
        DamageNumberManager.Show("技能名字", target, "物理攻击");
        var shown = target.GetComponentInChildren<DamageNumberGUI>();
        Assert.Equal(("物理攻击", false, true), (shown.leftText, shown.enableNumber, shown.enableLeftText));

        var bolt = new GameObject("闪电").AddComponent<King_LightningBoltPrefabScript>();
        Make<LightningManager>(m => m.PrefabList = new List<King_LightningBoltPrefabScript> { bolt });
        LightningManager.CallLightning("闪电", Vector3.zero, Vector3.one);
        Assert.Equal((Vector3.zero, Vector3.one), (bolt.LastStart, bolt.LastEnd));

        Make<NameManager>(m => m.别名列表 = new List<NameItem> { new NameItem { 原始名字 = "101", 新名字 = "烈焰斩" } });
        // A name without an alias comes back unchanged, as "102" does.
        Assert.Equal(("烈焰斩", "102"), (NameManager.GetName("101"), NameManager.GetName("102")));
    }

    [Fact]
    public void HeartManagerTicksEverySecond()
    {
        var ticks = 0;
        Action tick = () => ticks++;
        // OnTick is static, so the handler is removed in finally to keep it from counting in later
        // tests.
        HeartManager.OnTick += tick;
        try
        {
            Create<HeartManager>();
            Engine.RunSeconds(3.5f);
            // 3.5 s covers three whole seconds, hence three ticks.
            Assert.Equal(3, ticks);
        }
        finally { HeartManager.OnTick -= tick; }
    }

    [Fact]
    public void EpicToonFXHelpersFadeTurnBounceAndPitch()
    {
        var fx = Make<ETFXRotation>(r =>
        {
            r.rotateVector = new Vector3(0, 45, 0);
            r.gameObject.AddComponent<Light>().intensity = 2;
            r.gameObject.AddComponent<AudioSource>();
            r.gameObject.AddComponent<ETFXLightFade>();
            r.gameObject.AddComponent<ETFXPitchRandomizer>();
            r.gameObject.AddComponent<ETFXSpriteBouncer>();
            r.transform.localScale = new Vector3(1, 2, 1);
        });
        Assert.InRange(fx.GetComponent<AudioSource>().pitch, 0.9f, 1.1f);
        // After the one frame Make runs, the bouncer has already pulled y below 1.9 from its start
        // of 2; a second later it is back between 1.9 and 2.1.
        Assert.True(fx.transform.localScale.y < 1.9f);
        Engine.RunSeconds(1f);
        // By then the light fade has removed the Light component.
        Assert.Null(fx.GetComponent<Light>());
        // rotateVector y 45 over one second leaves y between 44 and 50.
        Assert.InRange(fx.transform.eulerAngles.y, 44f, 50f);
        Assert.InRange(fx.transform.localScale.y, 1.9f, 2.1f);
    }
}
