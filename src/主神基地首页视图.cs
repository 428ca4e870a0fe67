/*
 * Holds the base id that the detail view reads through a static field, and on each show sends a
 * 基地领取产物 operation with an empty argument array.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using Opsive.UltimateInventorySystem.Equipping;
using Peppermint.DataBinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class 主神基地首页视图: BaseViewModel<主神基地首页视图>
{
    public static 主神基地首页视图.BaseType BaseTypeId;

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
        NetworkFactory.SendOperationEvent((short)Hope.Common.Code.OperationEventCode.基地领取产物, new object[]{ });
    }

    /// <summary>
    /// Byte-backed, so the detail view can cast BaseTypeId straight to byte when it sends it.
    /// </summary>
    public enum BaseType : byte
    {
        末世基地 = 0,
        虫族领域 = 1,
        修仙圣山 = 2,
    }
}
