/*
 * A single panel instance, registered in Awake as the static Instance, shows a game's description,
 * an optional jump button and app info. Show fills the panel and opens it. 点击跳转按钮 passes the
 * stored app id and URL to JavaManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class 游戏详情页 : MonoBehaviour
{
    public static 游戏详情页 Instance;
    
    public GameObject Panel;
    public Text ContentText;
    public GameObject DownloadButton;
    public Text DownloadLabelText;
    
    public string AppId;
    public string AppUrl;

    DG.Tweening.Core.TweenerCore<string, string, DG.Tweening.Plugins.Options.StringOptions> _tweenerCore;
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Static, so a scene instance's Awake must have run first. speed is in characters per second:
    /// 200 characters at 10 give 20 seconds, a value that is written to the log.
    /// </summary>
    public static void Show(string content, string downloadLabel, bool showForwardButton, string appId, string appUrl, float speed = 10f)
    {
        Instance.ContentText.text = content;

        Instance.DownloadLabelText.text = downloadLabel;
        Instance.AppId = appId;
        Instance.AppUrl = appUrl;
        Instance.Panel.SetActive(true);
        var seconds = content.Length / speed;
        
        Debug.Log($"length={content.Length},speed={speed},second={seconds}");
        
        if (showForwardButton)
        {
            Instance.DownloadButton.SetActive(true);
        }
        else
        {
            Instance.DownloadButton.SetActive(false);
        }

    }

    public void Hide()
    {
        Instance.Panel.SetActive(false);
        
    }

    /// <summary>
    /// Uses the id and URL stored by the most recent Show.
    /// </summary>
    public void 点击跳转按钮()
    {
        Debug.LogFormat("appid="+AppId+",appUrl="+AppUrl);

        JavaManager.Instance.UpdateOtherApp(AppId, AppUrl);
    }
}
