/*
 * Holds the sound settings bound by the settings screen and keeps them in PlayerPrefs. OnStart
 * loads music on/off and volume, the mute command flips and saves the music flag, and volume
 * changes are saved through the PropertyChanged handler.
 */
using Peppermint.DataBinding;
using UnityEngine;

public class 修真_系统设置视图 : BaseViewModel<修真_系统设置视图>
{
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    protected override void OnStart()
    {
        // Subscribed before the values are loaded, so the stored volume assigned below passes
        // through OnPropertyChanged and is written back.
        PropertyChanged += OnPropertyChanged;  

        音乐是否开启 = false;

        音量大小 = 0;
        最大音量 = 1;
        最小音量 = 0;

        // The default of 1 means music counts as on when nothing has been saved yet.
        if (PlayerPrefs.GetInt("音乐是否开启", 1) == 1)
        {
            音乐是否开启 = true;
        }

        // Defaults to 0.5 on first run, inside the 0 to 1 range set above.
        音量大小 = PlayerPrefs.GetFloat("音量大小", 0.5f);

        静音按钮 = new DelegateCommand(点击静音按钮);
    }

    private void 点击静音按钮()
    {
        音乐是否开启 = !音乐是否开启;
        if (音乐是否开启)
            PlayerPrefs.SetInt("音乐是否开启", 1);
        else
            PlayerPrefs.SetInt("音乐是否开启", 0);
    }

    private ICommand _静音按钮;
    private bool _音乐是否开启;
    private float _音量大小;
    private float _最大音量;
    private float _最小音量;

    public ICommand 静音按钮
    {
        get => _静音按钮;
        set => SetProperty(ref _静音按钮, value);
    }

    public bool 音乐是否开启
    {
        get => _音乐是否开启;
        set => SetProperty(ref _音乐是否开启, value);
    }

    public float 音量大小
    {
        get => _音量大小;
        set => SetProperty(ref _音量大小, value);
    }

    public float 最大音量
    {
        get => _最大音量;
        set => SetProperty(ref _最大音量, value);
    }

    public float 最小音量
    {
        get => _最小音量;
        set => SetProperty(ref _最小音量, value);
    }

    private void OnPropertyChanged(object sender, string propertyName)
    {
        修真_系统设置视图 viewModel = (修真_系统设置视图)sender;
        if (propertyName == "音量大小")
        {
            Debug.LogFormat("{0} change to {1}", propertyName, viewModel.音量大小);
            PlayerPrefs.SetFloat("音量大小", viewModel.音量大小);
        }
    }

    public override void OnShowStart()
    {
    }

    public void OnHide()
    {
    }
}
