/*
 * Exposes the last-awakened instance and its inspector-assigned FlowController list through a
 * static field.
 */
using System.Collections.Generic;
using Doozy.Runtime.Nody;
using UnityEngine;

public class FlowControllerManager : MonoBehaviour
{
    public static FlowControllerManager Instance;
    
    public List<FlowController> ControllerList;
    
    private void Awake()
    {
        Instance = this;
    }
}
