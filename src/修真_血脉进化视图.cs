/*
 * Defines a view model whose enable, disable, start, show and hide hooks are all empty, so it
 * registers no listeners and sends no requests.
 */
using System;
using ExitGames.Client.Photon;
using Pathfinding.Serialization.JsonFx;
using Peppermint.DataBinding;
using UnityEngine;
using Random = UnityEngine.Random;

public class 修真_血脉进化视图 : BaseViewModel<修真_血脉进化视图>
{
    private void OnEnable()
    {       
    }
    private void OnDisable()
    {    
    }
    
    protected override void OnStart()
    {        
    }

    public override void OnShowStart()
    {
    }
    public void OnHide()
    {
    }
}
