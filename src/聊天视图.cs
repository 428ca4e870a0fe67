/*
 * Holds the state behind the chat panel's UI bindings. Four ChannelViewModel instances each get an
 * ObservableList of ItemViewModel messages and a ScrollRect one frame after start, and are then
 * added to ChannelViewModelList. While the component is enabled, four Photon sub-event handlers
 * read the same six numbered parameters from each broadcast. They pass them to AddMessage, which
 * appends the message to its channel's list and to HomeMessageList, each capped at 50 entries.
 * ActiveChannel, set through OnClickChannel, decides which channel the send command targets and
 * which ScrollRect ScrollDown moves to the bottom while AutoDown is on.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 聊天视图 : BaseViewModel<聊天视图>
{
    private int _已激活数量;
    /// <summary>
    /// OnClickSendMessageCommand reads this field and clears it on each send.
    /// </summary>
    [SerializeField] private InputField _InputField;
    /// <summary>
    /// StartAsync hands each of these four inspector-assigned ScrollRects to its channel through
    /// SetupChannel, and ScrollDown later resets the active one's vertical position.
    /// </summary>
    [SerializeField] private ScrollRect _ScrollRect_世界;
    [SerializeField] private ScrollRect _ScrollRect_帮派;
    [SerializeField] private ScrollRect _ScrollRect_系统;
    [SerializeField] private ScrollRect _ScrollRect_跨服;

    public InputField InputField
    {
        get => _InputField;
        set => _InputField = value;
    }

    public ScrollRect ScrollRect_世界
    {
        get => _ScrollRect_世界;
        set => _ScrollRect_世界 = value;
    }

    public ScrollRect ScrollRect_帮派
    {
        get => _ScrollRect_帮派;
        set => _ScrollRect_帮派 = value;
    }

    public ScrollRect ScrollRect_系统
    {
        get => _ScrollRect_系统;
        set => _ScrollRect_系统 = value;
    }

    public ScrollRect ScrollRect_跨服
    {
        get => _ScrollRect_跨服;
        set => _ScrollRect_跨服 = value;
    }

    /// <summary>
    /// Subscribes the four handlers, one per broadcast code; OnDisable removes the same code and
    /// handler pairs, so the two lists must be kept in step.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.频道_广播世界消息, 频道_广播世界消息);
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.频道_广播跨服消息, 频道_广播跨服消息);
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.频道_广播系统消息, 频道_广播系统消息);
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.频道_广播帮派消息, 频道_广播帮派消息);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.频道_广播世界消息, 频道_广播世界消息);
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.频道_广播跨服消息, 频道_广播跨服消息);
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.频道_广播系统消息, 频道_广播系统消息);
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.频道_广播帮派消息, 频道_广播帮派消息);
    }

    /// <summary>
    /// OnClickSendMessageCommand sends the byte value of ActiveChannel, so renumbering these
    /// members changes what the server receives.
    /// </summary>
    public enum ChatChannelTypeCode : byte
    {
        系统 = 0,
        当前 = 1,
        世界 = 2,
        队伍 = 3,
        帮派 = 4,
        综合 = 5,
        跨服 = 6,
        好友 = 7
    }

    /// <summary>
    /// Member names double as sprite names through ToString in the ItemViewModel constructor;
    /// values 4 and 5 have no member.
    /// </summary>
    public enum GameIcon : byte
    {
        空 = 0,
        三国图标 = 1,
        末世图标 = 2,
        篮球图标 = 3,
        洪荒图标 = 6,
        西游图标 = 7,
    }


    /// <summary>
    /// One chat line bound to the UI; each property raises change notification through SetProperty,
    /// so setting it after construction updates the bound view.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public string LinkStr;
        public DateTime Dt;
        private ChatChannelTypeCode _channelType;
        private bool _isVip;
        private bool _hasLink;
        private int _id;

        private string _timeStr;
        private string _playerName;
        private string _sprite;
        private string _content;

        private ICommand _clickIconCommand;
        private ICommand _clickLinkCommand;
        private ICommand _clickCopyCommand;
        
        public ItemViewModel(ChatChannelTypeCode channelTypeCode, int id, string playerName, byte gameId, string content, DateTime dt)
        {
            ChannelType = channelTypeCode;
            Id = id;
            PlayerName = playerName;
            Content = content;
            // A byte with no enum member formats as its number, so gameId 4 gives "4", which lacks
            // "图标" and falls back to 末世图标; gameId 0 gives "空" and falls back the same way.
            var gameIconStr = ((GameIcon) gameId).ToString();
            if (!gameIconStr.Contains("图标"))
            {
                gameIconStr = GameIcon.末世图标.ToString();    
            }
            Debug.LogFormat("gameIdgameIdgameIdgameId="+gameId+","+gameIconStr);
            Sprite = gameIconStr;
            Dt = dt;
            // The escaped colon is a literal in a 24-hour format, so 21:05:33 becomes "21:05".
            TimeStr = dt.ToString("HH\\:mm");

            if (!string.IsNullOrEmpty(LinkStr))
            {
                HasLink = true;
            }

            // Each item builds its own commands, so a bound row's buttons act on that row's Id and
            // PlayerName.
            ClickIconCommand = new DelegateCommand(OnClickIcon);
            ClickLinkCommand = new DelegateCommand(OnClickLink);
            ClickCopyCommand = new DelegateCommand(OnClickCopy);
        }

        private void OnClickCopy()
        {
            // Only when GameManager.UserId equals one of these two values is the sender's Id
            // copied to the system clipboard and shown through 小提示视图; for any other user the click
            // does nothing.
            if (GameManager.UserId == 31 || GameManager.UserId == 153255)
            {
                GUIUtility.systemCopyBuffer = Id.ToString();
                小提示视图.ShowMessage("玩家名字："+PlayerName+"\n玩家ID="+Id.ToString()+"\n玩家ID已经复制");
            }
        }

        private void OnClickLink()
        {
            if (HasLink)
            {
                
            }
        }

        /// <summary>
        /// Asks the server for 玩家详情 using this message's sender Id.
        /// </summary>
        void OnClickIcon()
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.玩家详情, Id);
        }

        public ChatChannelTypeCode ChannelType
        {
            get => _channelType;
            set => SetProperty(ref _channelType, value);
        }

        public bool IsVip
        {
            get => _isVip;
            set => SetProperty(ref _isVip, value);
        }

        public bool HasLink
        {
            get => _hasLink;
            set => SetProperty(ref _hasLink, value);
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string TimeStr
        {
            get => _timeStr;
            set => SetProperty(ref _timeStr, value);
        }

        public string PlayerName
        {
            get => _playerName;
            set => SetProperty(ref _playerName, value);
        }

        public string Sprite
        {
            get => _sprite;
            set => SetProperty(ref _sprite, value);
        }

        public string Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }
        public ICommand ClickIconCommand
        {
            get => _clickIconCommand;
            set => SetProperty(ref _clickIconCommand, value);
        }

        public ICommand ClickLinkCommand
        {
            get => _clickLinkCommand;
            set => SetProperty(ref _clickLinkCommand, value);
        }
        public ICommand ClickCopyCommand
        {
            get => _clickCopyCommand;
            set => SetProperty(ref _clickCopyCommand, value);
        }
    }

    /// <summary>
    /// One chat tab. MessageList, ScrollRect and ClickCommand stay null until SetupChannel fills
    /// them. MessageList and ScrollRect are plain fields, so replacing them raises no change
    /// notification.
    /// </summary>
    public class ChannelViewModel : BindableObject
    {
        public ObservableList<ItemViewModel> MessageList;
        public ScrollRect ScrollRect;
        private string _channelName;
        private ChatChannelTypeCode _channelType;
        private ICommand _clickCommand;
        private bool _selected;

        public ChannelViewModel(ChatChannelTypeCode channelTypeCode, string channelName)
        {
            ChannelType = channelTypeCode;
            ChannelName = channelName;
        }


        public string ChannelName
        {
            get => _channelName;
            set => SetProperty(ref _channelName, value);
        }

        public ChatChannelTypeCode ChannelType
        {
            get => _channelType;
            set => SetProperty(ref _channelType, value);
        }

        public ICommand ClickCommand
        {
            get => _clickCommand;
            set => SetProperty(ref _clickCommand, value);
        }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }
    }

    /// <summary>
    /// Each channel is created with its type and display name; OnClickChannel shows the display
    /// name in its "频道开发中" bubble.
    /// </summary>
    public ChannelViewModel 帮派频道
    {
        get;
        set;
    } = new ChannelViewModel(ChatChannelTypeCode.帮派, "公会");

    public ChannelViewModel 世界频道
    {
        get; set;
    } = new ChannelViewModel(ChatChannelTypeCode.世界, "世界");

    public ChannelViewModel 跨服频道
    {
        get; set;
    } = new ChannelViewModel(ChatChannelTypeCode.跨服, "全球");

    public ChannelViewModel 系统频道
    {
        get;
        set;
    } = new ChannelViewModel(ChatChannelTypeCode.系统, "系统");

    /// <summary>
    /// StartAsync fills this list in world, 帮派, 跨服, 系统 order. OnClickChannel and ScrollDown search
    /// only this list, so a channel not passed to SetupChannel is never selected or scrolled.
    /// </summary>
    public ObservableList<ChannelViewModel> ChannelViewModelList
    {
        get;
        set;
    } = new ObservableList<ChannelViewModel>();


    public ObservableList<ItemViewModel> 帮派消息列表
    {
        get;
        set;
    } = new ObservableList<ItemViewModel>();
    public ObservableList<ItemViewModel> 世界消息列表
    {
        get;
        set;
    } = new ObservableList<ItemViewModel>();
    
    public ObservableList<ItemViewModel> 跨服消息列表
    {
        get;
        set;
    } = new ObservableList<ItemViewModel>();

    public ObservableList<ItemViewModel> 系统消息列表
    {
        get;
        set;
    } = new ObservableList<ItemViewModel>();

    /// <summary>
    /// Receives every message from all four channels as the same ItemViewModel instances held in
    /// the channel lists; OnEnterGame treats an empty list as the cue to request cached history.
    /// </summary>
    public ObservableList<ItemViewModel> HomeMessageList
    {
        get;
        set;
    } = new ObservableList<ItemViewModel>();

    public ObservableList<ItemViewModel> 已激活列表
    {
        get;
    } = new ObservableList<ItemViewModel>();

    public ObservableList<ItemViewModel> 未激活列表
    {
        get;
    } = new ObservableList<ItemViewModel>();

    private bool _autoDown;
    private ChatChannelTypeCode _activeChannel;
    private ICommand _clickAutoDownCommand;
    private ICommand _sendMessageCommand;

    public bool AutoDown
    {
        get => _autoDown;
        set => SetProperty(ref _autoDown, value);
    }

    public ChatChannelTypeCode ActiveChannel
    {
        get => _activeChannel;
        set => SetProperty(ref _activeChannel, value);
    }

    public ICommand ClickAutoDownCommand
    {
        get => _clickAutoDownCommand;
        set => SetProperty(ref _clickAutoDownCommand, value);
    }

    public ICommand SendMessageCommand
    {
        get => _sendMessageCommand;
        set => SetProperty(ref _sendMessageCommand, value);
    }

    /// <summary>
    /// Sends 频道_请求缓存 only while no message has arrived yet, so later calls after any broadcast send
    /// nothing.
    /// </summary>
    public void OnEnterGame()
    {
        if (HomeMessageList.Count == 0)
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.频道_请求缓存);    
        }
    }

    protected override void OnStart()
    {
        StartCoroutine(StartAsync());
    }

    /// <summary>
    /// Channel wiring, both commands and AutoDown are set only after the end of the first frame
    /// following OnStart, so before then the commands are null and each channel's MessageList and
    /// ScrollRect are unset.
    /// </summary>
    private IEnumerator StartAsync()
    {
        yield return new WaitForEndOfFrame();
        SetupChannel(世界频道, 世界消息列表, _ScrollRect_世界);
        SetupChannel(帮派频道, 帮派消息列表, _ScrollRect_帮派);
        SetupChannel(跨服频道, 跨服消息列表, _ScrollRect_跨服);
        SetupChannel(系统频道, 系统消息列表, _ScrollRect_系统);
        AutoDown = true;
        ClickAutoDownCommand = new DelegateCommand(OnClickAutoDown);
        SendMessageCommand = new DelegateCommand(OnClickSendMessageCommand);
        // Runs after all four channels are in ChannelViewModelList, so the world channel can be
        // found and marked as the only selected tab.
        OnClickChannel(世界频道);
    }

    /// <summary>
    /// Rejects null or empty text with a bubble message; otherwise the field is cleared before
    /// sending, and the text goes out with the active channel's byte code.
    /// </summary>
    public void OnClickSendMessageCommand()
    {
        if (string.IsNullOrEmpty(_InputField.text))
        {
            冒泡消息视图.ShowMessage("不能发送空消息");
            return;
        }
        
        var text = _InputField.text;
        _InputField.text = "";

        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.频道_发送消息, (byte) ActiveChannel, text);
    }

    /// <summary>
    /// Turning AutoDown on scrolls straight away; turning it off only stops AddMessage from
    /// starting further scrolls.
    /// </summary>
    private void OnClickAutoDown()
    {
        AutoDown = !AutoDown;
        if (AutoDown)
        {
            StartCoroutine(ScrollDown());
        }
    }

    /// <summary>
    /// Only the 世界 channel can be selected; any other shows a bubble and leaves ActiveChannel and
    /// Selected flags unchanged.
    /// </summary>
    private void OnClickChannel(ChannelViewModel channelViewModel)
    {
        if (channelViewModel.ChannelType != ChatChannelTypeCode.世界)
        {
            冒泡消息视图.ShowMessage(channelViewModel.ChannelName+"频道开发中");
            return;
        }
        AutoDown = true;
        // ScrollDown starts before ActiveChannel changes, but it waits for the end of the frame
        // before reading ActiveChannel, so it scrolls the newly chosen channel.
        StartCoroutine(ScrollDown());
        foreach (var viewModel in ChannelViewModelList)
        {
            if (channelViewModel != viewModel)
            {
                viewModel.Selected = false;
            }
        }

        ActiveChannel = channelViewModel.ChannelType;
        channelViewModel.Selected = true;
    }

    /// <summary>
    /// The lambda captures this channelViewModel, so each tab's ClickCommand selects its own
    /// channel.
    /// </summary>
    private void SetupChannel(ChannelViewModel channelViewModel, ObservableList<ItemViewModel> messageList,
        ScrollRect scrollRect)
    {
        channelViewModel.ClickCommand = new DelegateCommand(() => { OnClickChannel(channelViewModel); });
        channelViewModel.MessageList = messageList;
        channelViewModel.ScrollRect = scrollRect;

        ChannelViewModelList.Add(channelViewModel);
    }

    /// <summary>
    /// Broadcast parameters use keys 1 to 6 for id, playerName, gameId, content, dt and isVip; the
    /// other three handlers read identical keys and differ only in the channel they pass to
    /// AddMessage.
    /// </summary>
    private void 频道_广播世界消息(ExitGames.Client.Photon.EventData response)
    {
        Debug.LogFormat("频道_广播世界消息");
        GameUtils.TryReadDic(response.Parameters, 1, out int id);
        GameUtils.TryReadDic(response.Parameters, 2, out string playerName);
        GameUtils.TryReadDic(response.Parameters, 3, out byte gameId);
        GameUtils.TryReadDic(response.Parameters, 4, out string content);
        GameUtils.TryReadDic(response.Parameters, 5, out DateTime dt);
        GameUtils.TryReadDic(response.Parameters, 6, out bool isVip);
        AddMessage(世界频道, ChatChannelTypeCode.世界, id, playerName, gameId, content, dt,isVip);
    }

    private void 频道_广播系统消息(ExitGames.Client.Photon.EventData response)
    {
        Debug.LogFormat("频道_广播系统消息");
        GameUtils.TryReadDic(response.Parameters, 1, out int id);
        GameUtils.TryReadDic(response.Parameters, 2, out string playerName);
        GameUtils.TryReadDic(response.Parameters, 3, out byte gameId);
        GameUtils.TryReadDic(response.Parameters, 4, out string content);
        GameUtils.TryReadDic(response.Parameters, 5, out DateTime dt);
        GameUtils.TryReadDic(response.Parameters, 6, out bool isVip);
        AddMessage(系统频道, ChatChannelTypeCode.系统, id, playerName, gameId, content, dt,isVip);
    }

    private void 频道_广播帮派消息(ExitGames.Client.Photon.EventData response)
    {
        Debug.LogFormat("频道_广播帮派消息");
        GameUtils.TryReadDic(response.Parameters, 1, out int id);
        GameUtils.TryReadDic(response.Parameters, 2, out string playerName);
        GameUtils.TryReadDic(response.Parameters, 3, out byte gameId);
        GameUtils.TryReadDic(response.Parameters, 4, out string content);
        GameUtils.TryReadDic(response.Parameters, 5, out DateTime dt);
        GameUtils.TryReadDic(response.Parameters, 6, out bool isVip);
        AddMessage(帮派频道, ChatChannelTypeCode.帮派, id, playerName, gameId, content, dt,isVip);
    }

    private void 频道_广播跨服消息(ExitGames.Client.Photon.EventData response)
    {
        Debug.LogFormat("频道_广播跨服消息");
        GameUtils.TryReadDic(response.Parameters, 1, out int id);
        GameUtils.TryReadDic(response.Parameters, 2, out string playerName);
        GameUtils.TryReadDic(response.Parameters, 3, out byte gameId);
        GameUtils.TryReadDic(response.Parameters, 4, out string content);
        GameUtils.TryReadDic(response.Parameters, 5, out DateTime dt);
        GameUtils.TryReadDic(response.Parameters, 6, out bool isVip);
        AddMessage(跨服频道, ChatChannelTypeCode.跨服, id, playerName, gameId, content, dt,isVip);
    }

    /// <summary>
    /// When a list already holds 50 items, its oldest item at index 0 is removed before the add.
    /// For example, the 51st message evicts the first and the count stays at 50. HomeMessageList is
    /// capped the same way, separately from the channel list.
    /// </summary>
    void AddMessage(ChannelViewModel channel, ChatChannelTypeCode channelTypeCode, int id, string playerName,
        byte gameId, string content, DateTime dt, bool isVip)
    {
        if (channel.MessageList.Count >= 50)
        {
            channel.MessageList.RemoveAt(0);
        }

        var itemViewModel = new ItemViewModel(channelTypeCode, id, playerName, gameId, content, dt);
        // IsVip is set after construction because the constructor takes no VIP argument.
        itemViewModel.IsVip = isVip;
        
        channel.MessageList.Add(itemViewModel);
        if (HomeMessageList.Count >= 50)
        {
            HomeMessageList.RemoveAt(0);
        }

        HomeMessageList.Add(itemViewModel);

        Debug.Log($"AddMessage {channelTypeCode},{playerName},{content}");

        // The scroll targets ActiveChannel, not the channel that just received the message.
        if (AutoDown)
        {
            StartCoroutine(ScrollDown());
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then finds the ChannelViewModel matching ActiveChannel and
    /// sets its ScrollRect to the bottom (normalized position 0). It stops with a log line if no
    /// channel matches or its ScrollRect is null; in the latter case it also logs every listed
    /// channel type.
    /// </summary>
    private IEnumerator ScrollDown()
    {
        yield return new WaitForEndOfFrame();
        var vm = ChannelViewModelList.FirstOrDefault(p => p.ChannelType == ActiveChannel);
        if (vm == null)
        {
            Debug.LogFormat("scroll down vm null" + ActiveChannel.ToString());
            yield break;
        }

        var scrollRect = vm.ScrollRect;
        if (scrollRect == null)
        {
            foreach (var channel in ChannelViewModelList)
            {
                Debug.LogFormat("---" +channel.ChannelType.ToString());
            }
            Debug.LogFormat("scroll down null" + ActiveChannel.ToString());
            yield break;
        }

        Debug.LogFormat("scroll down ok");
        if (scrollRect != null)
        {
            scrollRect.verticalNormalizedPosition = 0;
        }
    }

    /// <summary>
    /// Sends 玩家踢出功能请求 with the given item's sender Id.
    /// </summary>
    void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.玩家踢出功能请求, vm.Id);
    }

    public int 已激活数量
    {
        get => _已激活数量;
        set => SetProperty(ref _已激活数量, value);
    }

    public override void OnShowStart()
    {
    }
}
