/*
 * Holds named lightning-bolt prefab scripts and fires one between two points through the static
 * CallLightning, which uses the Instance set in Awake. Test plays a scripted hit between the 管理员视图
 * targets. It scales 目标A up with DOTween, shows a skill label over 目标A at once, then shows damage
 * text and an effect on 目标B through DamageNumberManager and ExplosionManager.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.ThunderAndLightning;
using DG.Tweening;
using UnityEngine;

public class LightningManager : MonoBehaviour
{
    public        float                震动幅度 = 5; // 抖动强度

    /// <summary>
    /// The scale 目标A grows to in Test, reached over 0.05 seconds.
    /// </summary>
    public        float          缩放幅度 = 2;
    public        float          震动延迟 = 1; // 抖动时间
    public        string         LightningName;
    public        static LightningManager Instance;
    public        List<King_LightningBoltPrefabScript> PrefabList;

    private void Awake()
    {
        Instance = this;
    }


    public void Test()
    {
        // The prefab is looked up by LightningName but not fired here; a missing match only ends
        // Test early.
        King_LightningBoltPrefabScript target = PrefabList.FirstOrDefault(p => p.name == LightningName);
        if (target == null)
        {
            return;
        }

        var     目标列表 = new List<GameObject>();
        目标列表.Add(BaseViewModel<管理员视图>.Instance.目标A);
        目标列表.Add(BaseViewModel<管理员视图>.Instance.目标B);
        目标列表.Add(BaseViewModel<管理员视图>.Instance.目标C);
        目标列表.Add(BaseViewModel<管理员视图>.Instance.目标D);
        var rd = new System.Random();

        GameObject From   = BaseViewModel<管理员视图>.Instance.目标A;
        List<GameObject> invalidBoxes = 目标列表.Where(p => p != From).ToList();

        GameObject To = BaseViewModel<管理员视图>.Instance.目标B;
        Sequence sequence = DOTween.Sequence();
        // When the grow tween completes, two things start together: a 0.2 s interval and a shrink
        // back to scale 1 over 0.2 s. The hit text and effect on 目标B therefore appear as the
        // shrink ends, about 0.25 s after Test starts.
        sequence.Append(From.transform.DOScale(缩放幅度, 0.05f)).onComplete = () =>
              {
                  DOTween.Sequence().AppendInterval(0.2f).onComplete = () =>
                        {
                            DamageNumberManager.Show("Blood Text",
                                            To.transform,
                                            "-100W",
                                            0);
                            ExplosionManager.ShowEffectByName("物理攻击",To.transform.position);
                        };
                  From.transform.DOScale(1.0f, 0.2f);

              };
        // This label is not chained to the tweens, so it appears immediately. It sits 35 units
        // below 目标A's anchor when 目标A has a RectTransform.
        DamageNumberManager.Show("技能名字",
                        From.transform,
                        "电闪雷鸣",
                        -35);
    }

    public static void CallLightning(string lightningName,Vector3 @from,Vector3 to)
    {
        if (Instance==null)
        {
            Debug.LogErrorFormat("LightningManager not found");
            return;
        }

        // An unknown name returns without logging, unlike a missing Instance.
        King_LightningBoltPrefabScript target = Instance.PrefabList.FirstOrDefault(p => p.name == lightningName);
        if (target==null)
        {
            return;
        }

        target.CallLightning(from,to);
    }
}
