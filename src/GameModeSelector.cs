/*
 * On start, each object in Targets is switched on and each in InverseTargets switched off when
 * Game0.启用集群 is true, and the reverse when it is false.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 在两种模式下 走不同的物体
/// </summary>
public class GameModeSelector : MonoBehaviour
{
    public List<GameObject> Targets;
    public List<GameObject> InverseTargets;

    void Start()
    {
        foreach (GameObject target in Targets)
        {
            target.SetActive(Game0.启用集群);
        }

        foreach (GameObject target in InverseTargets)
        {
            target.SetActive(!Game0.启用集群);
        }

    }
}
