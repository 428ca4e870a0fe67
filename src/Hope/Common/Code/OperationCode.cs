namespace Hope.Common.Code
{
    public enum OperationCode : byte
    {
        /// <summary>
        /// Zero is the default byte, so an unset code reads as Nil rather than as a real request.
        /// </summary>
        Nil = 0,

        /// <summary>
        /// 操作事件
        /// </summary>
        OperationEvent,

        /// <summary>
        /// 认证命令
        /// </summary>
        Auth,

        /// <summary>
        /// 进入游戏
        /// </summary>
        EnterGame,

        /// <summary>
        /// 退出游戏
        /// </summary>
        Logout,

        /// <summary>
        /// 点击地图指令
        /// </summary>
        MouseClickMap,

        /// <summary>
        /// 启动寻路逻辑
        /// </summary>
        PathFindingOperation,

        /// <summary>
        /// 场景逻辑结束
        /// </summary>
        TriggerTeleport,

        /// <summary>
        /// 世界地图点击请求
        /// </summary>
        ClickedMapFromWorldMap,

        /// <summary>
        /// 开始一个工作
        /// </summary>
        StartWork,

        /// <summary>
        /// 结束一个工作
        /// </summary>
        EndWork,

        /// <summary>
        /// 创建角色
        /// </summary>
        PlayerCreate,

        /// <summary>
        /// 删除角色
        /// </summary>
        PlayerDelete,

        /// <summary>
        /// 保存角色坐标
        /// </summary>
        PlayerSavePoint,

        /// <summary>
        /// 角色提升技能
        /// </summary>
        PlayerImproveSkill,

        /// <summary>
        /// 工作人员结束职责
        /// </summary>
        WorkerEndOperation,

        /// <summary>
        /// 获取道具列表
        /// </summary>
        PropList,

        /// <summary>
        /// 角色道具详细
        /// </summary>
        PropDetail,

        /// <summary>
        /// 道具使用
        /// </summary>
        PropAction,

        /// <summary>
        /// 获取指定分类下的道具列表
        /// </summary>
        GetPropListByCategory,

        /// <summary>
        /// 商铺道具列表
        /// </summary>
        ShopListItem,

        /// <summary>
        /// 商店道具购买
        /// </summary>
        ShopBuy,
        
        /// <summary>
        /// 故事情节结束操作
        /// </summary>
        StoryPlayFinishedOperation,
        
        /// <summary>
        /// 灵兽列表
        /// </summary>
        AnimalList,
        
        /// <summary>
        /// 灵兽详情
        /// </summary>
        AnimalDetail,
        
        /// <summary>
        /// 灵兽经验
        /// </summary>
        AnimalAddExp,
        
        /// <summary>
        /// 设置灵兽为活动状态
        /// </summary>
        AnimalSetActive,
        
        /// <summary>
        /// 删除灵兽
        /// </summary>
        AnimalDelete,
        
        /// <summary>
        /// 保存灵兽坐标
        /// </summary>
        AnimalSavePoint,
        
        /// <summary>
        /// 重命名
        /// </summary>
        AnimalRename,
        /// <summary>
        /// 增加灵兽测试用
        /// </summary>
        AnimalTestAdd,
        
        /// <summary>
        /// 灵兽资质丹查询
        /// </summary>
        AnimalPropList,
        
        /// <summary>
        /// 灵兽资质丹使用
        /// </summary>
        AnimalPropUse,
        
        /// <summary>
        /// Its value is implicit and counts from Nil. Inserting a member anywhere above it
        /// renumbers it and every later code until ChangeWorld.
        /// </summary>
        AnimalChangeStunt,

        AnimalLevelUpStunt,

        AnimalLearnSkill,

        AnimalDropSkill,

        AnimalSaveGains,

        /// <summary>
        /// 灵兽重置成长点
        /// </summary>
        AnimalResetGainPoint,

        /// <summary>
        /// The battle codes are numbered implicitly in a run, so keep their order the same on
        /// client and server.
        /// </summary>
        CreateBattle,
        DeleteBattle,
        SetBattleAction,

        AskBattleInput,

        SetBattleVideoDone,

        GetBattleUnits,

        GetBattleVideo,

        BattleClientReady,

        LoadBattleSkill,

        LoadBattleProps,

        LoadBattleAnimals,

        /// <summary>
        /// Implicit values. They must stay below 89, or they collide with ChangeWorld and the codes
        /// after it.
        /// </summary>
        ActivityList,
        ActivityDetail,
        ActivityInvoke,

        /// <summary>
        /// 设置网络移动目的地
        /// </summary>
        SetDestination,

        /// <summary>
        /// 客户端收到角色移动目的地
        /// </summary>
        MapUpdatePosition,
        
        /// <summary>
        /// 客户端调试
        /// </summary>
        MapDebug,
        
        /// <summary>
        /// Still part of the implicit run that begins at Nil.
        /// </summary>
        GetPlayerMenu,
        
        /// <summary>
        /// Implicitly numbered, like GetPlayerMenu above it.
        /// </summary>
        PlayerMenuItemOperation,
        
        /// <summary>
        /// 确认操作
        /// </summary>
        ConfirmOperation,
        开启神洲地图,
        拉取化神排行,

        /// <summary>
        /// Operation to change the current world.
        /// The op will detach the client from the current world (and stop that subscription) and it will return a list of zones to subscribe to.
        /// </summary>
        ChangeWorld = 89,

        /// <summary>
        /// Used to create the 'root' world object.
        /// The op will return a list of zones to subscribe to.
        /// </summary>
        CreateWorld,

        /// <summary>
        /// This will trigger the server to create a new item and calculate the best (current) position for that based on position information.
        /// The call will return the item, a list of subscribed clients and a list of zones to subscribe to.
        /// </summary>
        EnterMap, 
        
        /// <summary>
        /// When the player exits a world, this will remove any "active" item and clear the area subscriptions.
        /// </summary>
        ExitWorld,

        /// <summary>
        /// Used to trigger a Move operation. 
        /// The Move operation will set a new position and recalculate the current zone.
        /// When the player crossed into a new zone, it measn that the subscription will be updated.
        /// This returns a list of zones to unsubscribe to and a list of zones to subscribe to.
        /// </summary>
        Move,

        /// <summary>
        /// Used to send generic event data to all clients in that item's view range. This op is commonly used for emote animations or other client lgoic that does not need to be cached in a property.
        /// </summary>
        RaiseGenericEvent,

        /// <summary>
        /// Used to set specific properties on an item. These properties are defined in a factory pattern or can be created on the fly.
        /// </summary>
        SetProperties,

        /// <summary>
        /// INTERNAL USE ONLY. Creates an item with given properties and places it in the game world.
        /// </summary>
        SpawnItem,

        /// <summary>
        /// Deletes the given item and clears it up from any subscribed clients.
        /// </summary>
        DestroyItem,

        /// <summary>
        /// Use to subscribe a client game to a zone name. This is typically only used for the Battle Royale game and the radar system.
        /// </summary>
        SubscribeItem,

        /// <summary>
        /// Used to subscribe a client to a zone name. This is typically only used for the Battle Royale game and the radar system.
        /// </summary>
        UnsubscribeItem,

        /// <summary>
        /// Used to change the interest area size for that client item.
        /// This will not send any data back to the client.
        /// </summary>
        SetViewDistance,

        /// <summary>
        /// Used to create a new client side interest manager (or field of view). 
        /// This allows a host item to subscribe several game items to cache data.
        /// </summary>
        AttachInterestArea,

        /// <summary>
        /// Used to remove the existing interest area for that item.
        /// </summary>
        DetachInterestArea,

        /// <summary>
        /// Used to add an item to the interest field of the host. 
        /// This allows the host items to act as an image cache for other items nearby. 
        /// </summary>
        AddInterestArea,

        /// <summary>
        /// Used to remove an item from the interest field of the host. 
        /// This allows the host items to act as an image cache for other items nearby.
        /// </summary>
        RemoveInterestArea,

        /// <summary>
        /// Used to return the cached properties on the client interest area.
        /// This can be used on the client to view properties of nearby clients in the interest field, or it can be used by a player client outside its own interest field to return cached properties.
        /// </summary>
        GetProperties,

        /// <summary>
        /// Used to update the center point for the parent's interest field or interest area.
        /// </summary>
        MoveInterestArea,
        
        /// <summary>
        /// Tmp debug
        /// </summary>
        RadarSubscribe,
        
        /// <summary>
        /// 取消追踪点
        /// </summary>
        UnsubscribeCounter,
        
        /// <summary>
        /// 添加追踪点
        /// </summary>
        SubscribeCounter,
        
        /// <summary>
        /// 完成目标方向飞行，服务端处理
        /// </summary>
        ReachedTarget = 116,
        
       
        /// <summary>
        /// 117 is left unassigned between ReachedTarget and this code.
        /// </summary>
        DebugTest = 118,
        
        /// <summary>
        /// The members from here on carry explicit numbers, so their values do not depend on member
        /// order.
        /// </summary>
        ConnectFight = 119,
        
        /// <summary>
        /// 设置指令
        /// </summary>
        SetInstruction = 120,
        
        /// <summary>
        /// 播放完成
        /// </summary>
        SetPlayComplete = 121,

        /// <summary>
        /// Paired with ConnectFight at 119.
        /// </summary>
        DisconnectFight = 122,
        
        /// <summary>
        /// 更新位置
        /// </summary>
        UpdatePosition = 123,
        
        /// <summary>
        /// 地图单位事件
        /// </summary>
        MapUnitEvent = 124,
        
        /// <summary>
        /// 通用服务器网络请求，修改类型数据
        /// </summary>
        NetworkOperation = 125,
        
        /// <summary>
        /// Debug
        /// </summary>
        WorkManOperation = 188,

        /// <summary>
        /// Pinned at 189, directly after WorkManOperation. The byte range tops out at 255.
        /// </summary>
        EnterWorld = 189,
    }
}
