/*
 * Spawns floating text from a named Damage Numbers Pro prefab over a target transform. Callers go
 * through the static Show, which reaches the Instance set in Awake, so calls before any instance
 * has woken log an error and do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using DamageNumbersPro;
using UnityEngine;

public class DamageNumberManager : MonoBehaviour
{
    public static DamageNumberManager Instance;
    public List<DamageNumberGUI> PrefabList;

    private void Awake()
    {
        Instance = this;
    }

    public static void Show(string prefabName, Transform targetTransform, string text, float yOffset = 0)
    {
        if (Instance == null)
        {
            Debug.LogErrorFormat("DamageNumberManager not found");
            return;
        }

        // Lookup is by GameObject name with FirstOrDefault. With duplicate names the first wins,
        // and an unknown name returns silently without logging.
        DamageNumberGUI damageNumberGUI =
                Instance.PrefabList.
                        FirstOrDefault(p => p.name
                                            == prefabName);
        if (damageNumberGUI == null)
        {
            return;
        }

        DamageNumber number = damageNumberGUI.Spawn(targetTransform.position);
        number.enableNumber   = false;
        number.enableRightText = false;
        number.enableLeftText  = true;
        number.leftText        = text;

        // Only UI targets get anchored, with yOffset as the vertical anchored offset. A plain
        // Transform leaves the number at the world position it was spawned at.
        RectTransform target = targetTransform.GetComponent<RectTransform>();
        if (target != null)
        {
            number.SetAnchoredPosition(target, new(0, yOffset));
        }
    }
}
