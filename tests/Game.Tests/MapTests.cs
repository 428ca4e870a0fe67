/*
 * Drives MmoManager and the hero's input with pushed server events and a simulated click, then
 * checks the map's view-model list and the position request sent back. The first test adds the
 * local hero and then a team leader with one follower. It moves the leader and deletes the team.
 * The second test walks the hero along the pathfinder and reads the reported position.
 */
using System.Linq;
using Hope.Common.Code;
using Hope.Common.Model;
using MongoDB.Bson;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Item = MmoManager.MmoClientItem;

public class MapTests : GameTest
{
    [Fact]
    public void MapAddsALeaderWithItsFollowersMovesItAndRemovesThemTogether()
    {
        Create<NetworkFactory>();
        var map = Create<MmoManager>();
        // The hero's item below carries this id, and the list checked later holds only the leader
        // and the follower, so an item with the hero's own id is not listed.
        HeroManager.Id = ObjectId.GenerateNewId();
        var team = ObjectId.GenerateNewId();
        var leader = new Item(ObjectId.GenerateNewId(), MmoManager.MmoTypeCode.Character, 1, 0, "队长", "", true, false, 0);
        var follower = new Item(ObjectId.GenerateNewId(), MmoManager.MmoTypeCode.Character, 2, 0, "队员", "", false, false, 0);
        var hero = new Item(HeroManager.Id, MmoManager.MmoTypeCode.Character, 3, 0, "自己", "", true, false, 0);
        Push(SubEventCode.Mmo_实例_添加, (1, hero), (2, new Item[0]), (3, (byte)1), (4, new Vector(0, 0, 0)));
        Push(SubEventCode.Mmo_实例_添加, (1, leader), (2, new[] { follower }), (3, (byte)1), (4, new Vector(3, 4, 0)), (5, team));
        Assert.Equal(new[] { "队长", "队员" }, map.MmoViewModelList.Select(m => m.MmoName));
        Assert.Same(map.MmoViewModelList[0], map.MmoViewModelList[1].Leader);
        // The follower is placed at its leader's position: Vector(3, 4, 0) becomes (3, 4,
        // GameManager.MmoZOrder), with z replaced.
        Assert.Equal(new Vector3(3, 4, GameManager.MmoZOrder), map.MmoViewModelList[1].Position);

        Push(SubEventCode.Mmo_实例_移动, (1, leader.Id), (2, new Vector(5, 6, 0)));
        // A move sets Destination rather than Position.
        Assert.Equal(new Vector3(5, 6, GameManager.MmoZOrder), map.MmoViewModelList[0].Destination);
        // Deleting the leader together with its team id removes the follower too, leaving the list
        // empty.
        Push(SubEventCode.Mmo_实例_删除, (1, leader.Id), (2, team));
        Assert.Empty(map.MmoViewModelList);
    }

    [Fact]
    public void AClickWalksTheHeroThroughThePathfinderAndItsNewPositionIsReported()
    {
        Connect();
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        var input = Create<InputController>();
        // A speed of 1000 lets the agent finish its path within the 1.1 seconds run below.
        input.AI.speed = 1000;
        Create<HeroManager>().HeroTransform = input.AI.transform;
        input.OnPointerClick(new PointerEventData { position = new Vector2(3, 4) });
        Engine.RunSeconds(1.1f);
        // The position request carries the hero's new spot as a Vector on key 1.
        var v = (Vector)Sent(OperationCode.MapUpdatePosition).Parameters[1];
        Assert.Equal((3f, 4f), (v.X, v.Y));
        Assert.Equal(new Vector3(3, 4, GameManager.MmoZOrder), input.AI.transform.position);
    }
}
