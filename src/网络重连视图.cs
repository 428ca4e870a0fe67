/*
 * Watches the network connection once the view has started, and shows a reconnect page while a
 * started game has lost its connection. A coroutine polls NetworkFactory.StatusCode every second.
 * When connected it hides the page; otherwise, if GameManager.GameStarted is set, it shows the
 * page and calls ReConnect. A quit-game signal clears GameStarted, disconnects and hides the page,
 * which stops further reconnect attempts.
 */
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Containers;
using Peppermint.DataBinding;
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.SceneManagement;

public class 网络重连视图 : BaseViewModel<网络重连视图>
{

    UIView View;
    SignalReceiver m_SignalReceiver;

    SignalStream m_SignalStream;

    public ICommand 打开公告按钮
    {
        get { return this._打开公告按钮; }
        set { this.SetProperty<ICommand>(ref this._打开公告按钮, value, "打开公告按钮"); }
    }

    private ICommand _打开公告按钮;

    void On打开公告按钮()
    {
        JavaManager.Instance.TapBillboardOpenPanel();
    }
    protected override void Awake()
    {
        base.Awake();
        // These are built in Awake because OnEnable, which Unity calls after Awake, connects them.
        m_SignalStream = SignalStream.Get("功能", "退出游戏");
        m_SignalReceiver = new SignalReceiver().SetOnSignalCallback(OnSignal);
    }
    protected override void OnStart()
    {
        打开公告按钮 = new DelegateCommand(On打开公告按钮);

        View = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database
             .FirstOrDefault(p => p.Id.Category == "功能页面" && p.Id.Name == "网络重连");
        if (View == null)
        {
            Debug.LogErrorFormat("网络重连视图页面丢失");
        }

        StartCoroutine(CheckNetwork());
    }

    private void OnSignal(Signal signal)
    {
        GameManager.GameStarted = false;
        NetworkFactory.Instance.Disconnect();
        View.InstantHide();
        Debug.LogFormat("退出游戏");
    }

    private void OnEnable()
    {
        m_SignalStream.ConnectReceiver(m_SignalReceiver);
    }

    private void OnDisable()
    {
        m_SignalStream.DisconnectReceiver(m_SignalReceiver);
    }
    public static int AutoConnectAmount;

    IEnumerator CheckNetwork()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // Counts every one-second poll, connected or not, and because it is static it is
            // shared by all instances.
            AutoConnectAmount++;
            if (NetworkFactory.StatusCode == ExitGames.Client.Photon.StatusCode.Connected)
            {
                if (View.isVisible)
                {
                    View.InstantHide();

                }
            }
            else if (GameManager.GameStarted)
            {
                Debug.LogFormat("尝试重连：" + NetworkFactory.StatusCode.ToString());
                View.InstantShow();
                NetworkFactory.Instance.ReConnect();
                // The extra wait spaces reconnect attempts about two seconds apart.
                yield return new WaitForSeconds(1);
            }
        }
    }

    public void OnEnterGame()
    {
        if (View.isVisible)
        {
            View.InstantHide();

        }
    }
}
