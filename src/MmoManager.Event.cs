/*
 * Keeps the client's list of map units in step with server sub-events. Awake registers nine
 * handlers and OnDestroy removes the same nine, so the two lists must change together. The
 * Mmo_实例_添加 handler passes its parameters to BatchAddMmo, which creates or reuses a leader entry
 * and one entry per follower, and links each follower back to that leader. Deletion removes a
 * leader along with its linked followers, and a move sets a new Destination. All handlers share
 * MmoViewModelList, and the entry whose Id equals HeroManager.Id is never moved or removed here.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Model;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using Debug = UnityEngine.Debug;

#region MapEvent

public partial class MmoManager {
    protected override void Awake() {
        base.Awake();
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_跟随者_添加, Mmo_跟随者_添加);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_跟随者_删除, Mmo_跟随者_删除);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_实例_添加, Mmo_实例_添加);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_实例_删除, Mmo_实例_删除);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_实例_移动, Mmo_实例_移动);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_显示战斗, Mmo_显示战斗);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_外观刷新, Mmo_外观刷新);
        NetworkFactory.AddSubEventListener(SubEventCode.Mmo_普通喊话, Mmo_普通喊话);
        NetworkFactory.AddSubEventListener(SubEventCode.NPC_列表, OnNPC_列表);
    }

    protected override void OnStart() {
    }

    private void OnNPC_列表(EventData response) {
    }

    private void Mmo_普通喊话(EventData response) { }

    private void Mmo_外观刷新(EventData response) { }

    private void Mmo_显示战斗(EventData response) { }

    /// <summary>
    /// Parameter 1 is the unit id and parameter 2 its new position. The local hero is skipped so
    /// these events never drive its movement, and an unknown id is ignored.
    /// </summary>
    private void Mmo_实例_移动(EventData response) {
        ObjectId id;
        GameUtils.TryReadDic(response.Parameters, 1, out id);
        Vector position;
        GameUtils.TryReadDic(response.Parameters, 2, out position);
        var mmo = MmoViewModelList.FirstOrDefault(p => p.Id == id);
        if (mmo != null && mmo.Id != HeroManager.Id) {
            mmo.Destination = position.VectorToVector2();
        }
    }

    private void Mmo_实例_删除(EventData eventData) {
        ObjectId id;
        if (!eventData.Parameters.TryReadDic(1, out id)) {
            return;
        }

        ObjectId teamId; //移除的时候带有队伍信息
        // A missing parameter 2 falls back to ObjectId.Empty, so below only followers with an
        // empty TeamId match.
        if (!eventData.Parameters.TryReadDic(2, out teamId)) {
            teamId = ObjectId.Empty;
        }

        var mmo = MmoViewModelList.FirstOrDefault(p => p.Id == id);
        if (mmo == null) {
            return;
        }

        RemoveMmoInstance(mmo.Id);
        //对于主将，还要删除麾下的跟随者
        var others = MmoViewModelList.Where(p => p.Leader == mmo && p.Leader != null && p.TeamId == teamId).ToList();
        foreach (var item in others) {
            RemoveMmoInstance(item.Id);
        }
    }

    /// <summary>
    /// Removes the first entry with this id. The hero's id, or an id that is not listed, leaves the
    /// list unchanged.
    /// </summary>
    public void RemoveMmoInstance(ObjectId id) {
        if (id == HeroManager.Id) {
            return;
        }

        var mmo = MmoViewModelList.FirstOrDefault(p => p.Id == id);
        if (mmo != null) {
            MmoViewModelList.Remove(mmo);
        }
    }

    private void Mmo_实例_添加(EventData eventData) {
        //先读取领队对象
        MmoClientItem leader;
        if (!eventData.Parameters.TryReadDic(1, out leader)) {
            Debug.LogFormat("not found leader");
            return;
        }

        // Groups led by the local hero are ignored, so the hero is never added as a second map
        // unit.
        if (leader.Id == HeroManager.Id) {
            return;
        }

        BatchAddMmo(eventData.Parameters.ToDic());
    }

    /// <summary>
    /// Builds one group from the table: key 1 is the leader, key 2 the follower list, key 3 a byte,
    /// key 4 the shared position and key 5 an optional team id. If any required key is missing, it
    /// logs and returns null before adding anything. Otherwise it returns the leader entry.
    /// </summary>
    public MmoItemViewModel BatchAddMmo(Dictionary<byte, object> data) {
        MmoClientItem leader;
        if (!GameUtils.TryReadDic(data, 1, out leader)) {
            Debug.LogFormat("not found leader");
            return null;
        }

        IList members;
        if (!GameUtils.TryReadDic(data, 2, out members)) {
            Debug.LogFormat("not found member");
            return null;
        }

        byte npcId;
        if (!GameUtils.TryReadDic(data, 3, out npcId)) {
            Debug.LogFormat("not found mapId");
            return null;
        }

        Vector targetPosition;
        if (!GameUtils.TryReadDic(data, 4, out targetPosition)) {
            Debug.LogFormat("not found targetPosition");
            return null;
        }

        ObjectId teamId;
        if (!GameUtils.TryReadDic(data, 5, out teamId)) {
            teamId = ObjectId.Empty;
        }

        Debug.LogFormat("添加/刷新地图单位({0}),带有{1}个跟随者,{2},{3}", leader.Name, members.Count, leader.IsInBattle, leader.IsTeamLeader);
        var list = new List<ObjectId>();
        list.Add(leader.Id);
        list.AddRange(members.Cast<MmoClientItem>().Select(item => item.Id));
        var mmo = MmoViewModelList.FirstOrDefault(p => p.Id == leader.Id);
        if (mmo == null) {
            // An existing leader entry is kept as it is; only a new leader is created at the
            // target position.
            mmo = AddInstanceMmo(leader, teamId, targetPosition);
        }
        // Every follower gets Leader set to the leader entry, even a follower that was already
        // listed. Mmo_实例_删除 relies on this link to remove followers.
        foreach (MmoClientItem member in members) AddInstanceMmo(member, teamId, targetPosition).Leader = mmo;
        var mmos = MmoViewModelList.Where(p => p.TeamId != ObjectId.Empty && p.TeamId == teamId).ToList();
        return mmo;
    }

    /// <summary>
    /// Returns the entry with this id, creating and appending one if none exists. An existing entry
    /// keeps its name, team and position; the call only logs it.
    /// </summary>
    public MmoItemViewModel AddInstanceMmo(MmoClientItem clientItem, ObjectId teamId, Vector position) {
        var mmo = MmoViewModelList.FirstOrDefault(p => p.Id == clientItem.Id);
        if (mmo == null) {
            mmo = new MmoItemViewModel(clientItem.Id) {
                MmoName = clientItem.Name,
                TeamId = teamId,
                Position = position.VectorToVector2()
            };

            MmoViewModelList.Add(mmo);


        }
        else {
            Debug.LogErrorFormat("更新已有mmo {0}", mmo.MmoName);
        }

        // This runs on both paths, so every returned entry has ViewModel pointing at itself.
        mmo.ViewModel = mmo;

        return mmo;
    }

    private void Mmo_跟随者_删除(EventData response) { }

    private void Mmo_跟随者_添加(EventData response) { }

    private void OnDestroy() {
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_跟随者_添加, Mmo_跟随者_添加);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_跟随者_删除, Mmo_跟随者_删除);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_实例_添加, Mmo_实例_添加);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_实例_删除, Mmo_实例_删除);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_实例_移动, Mmo_实例_移动);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_显示战斗, Mmo_显示战斗);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_外观刷新, Mmo_外观刷新);
        NetworkFactory.RemoveSubEventListener(SubEventCode.Mmo_普通喊话, Mmo_普通喊话);
        NetworkFactory.RemoveSubEventListener(SubEventCode.NPC_列表, OnNPC_列表);
    }

    private void Update() {
    }
}
    #endregion
