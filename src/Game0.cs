/*
 * Keeps the selected page in a bindable property, restoring it from PlayerPrefs in Awake and
 * saving it in SetPage. Start registers the component as a binding source and, once per process,
 * runs a coroutine that fetches announcement JSON, writes its content or an error text into 公告内容
 * and shows 公告面板. The login entry points gate LoginView on the privacy-policy flag or hand off to
 * JavaManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

using Newtonsoft.Json;
using Hope.Common.Protocol;
using Doozy.Runtime.UIManager.Containers;
using Peppermint.DataBinding;

public class Game0 : BindableMonoBehaviour {
    public enum Game0Page : byte {
        Page1=1,
        Page2,
        Page3,
        Page4,
        Page5,
    }

    public static bool 启用集群;

    public static Game0 Instance;

    public static string AddressableLevelName;
    /// <summary>
    /// Static, so it survives scene reloads and the announcement is fetched at most once per run.
    /// </summary>
    static bool announcementLoaded = false;

    public GameObject 公告面板;
    public Text 公告内容;

    public UIView LoginView;

    Game0Page _activePage;
    public Game0Page ActivePage
    {
        get { return _activePage; }
        set
        {

            // SetProperty raises the change notification that bound views listen to.
            SetProperty(ref _activePage, value);
        }
    }

    void Awake(){
        if (!Application.isPlaying) {
            return;
        }
        Instance = this;
        // The byte cast truncates the stored int, so 261 becomes 5 (Page5), and values outside 1–5
        // become unnamed enum values.
        ActivePage = (Game0Page)(byte)PlayerPrefs.GetInt("ActivePage", (int)Game0Page.Page1);
        // Relies on SliderControl.Instance already being set when this Awake runs.
        SliderControl.Instance.OnButtonClick((byte)ActivePage);
        Debug.LogFormat("ActivePage is " + ActivePage);
    }
    // Start is called before the first frame update
    void Start()
    {
        启用集群 = true;
        // Bound under the type name, "Game0".
        BindingHelper.AddSource(GetType().Name, this);
        if (!announcementLoaded)
            StartCoroutine(LoadAnnouncement());
        BaseViewModel<游戏登录视图>.Instance.OnShowStart();
    }

    IEnumerator LoadAnnouncement() {
        int announcementConfigId = 470;
        using (var getWebText = UnityWebRequest.Get("https://www.game-portal.example/api/config/read?id=" + announcementConfigId))
        {
            yield return getWebText.SendWebRequest();
            if (getWebText.isHttpError || getWebText.isNetworkError)
            {
                公告内容.text = "公告加载出错";
            }
            else {
                AnnouncementObject obj = JsonConvert.DeserializeObject<AnnouncementObject>(getWebText.downloadHandler.text);
                // Null when the body is the JSON literal null.
                if (obj != null)
                {
                    公告内容.text = obj.content;
                }
                else {
                    公告内容.text = string.Format("公告加载出错{0}", announcementConfigId);
                    BaseViewModel<提示框视图>.Instance.Show("读取配置", string.Format("配置错误({0})", announcementConfigId));
                }
            }
            // Runs on success and on failure alike, so a failed load is not retried.
            公告面板.SetActive(true);
            announcementLoaded = true;
        }
    }

    public void 打开登录面板() {
        if (!BaseViewModel<游戏登录视图>.Instance.同意隐私政策)
        {
            小提示视图.ShowMessage("需要阅读并接受隐私政策");
            return;
        }
        LoginView.Show();
    }
    public void OnUserLoginSuccess() {
        LoginView.Hide();
    }
    public void 打开TapTap登录() {
        JavaManager.Instance.ThirdLogin("TapTap");
    }

    public void SetPage(int pageNumber) {
        ActivePage = (Game0Page)(byte)pageNumber;
        // The raw int is saved, so the next Awake restores this page.
        PlayerPrefs.SetInt("ActivePage", pageNumber);
        Debug.LogFormat("set page to " + ActivePage);
    }
}
