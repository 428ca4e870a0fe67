/*
 * A button behaviour that, on click, downloads a JSON config entry selected by Id and shows it in
 * the 提示框视图 dialog. Awake attaches the click listener to the required UIButton, and the click
 * starts the LoadConfig coroutine. An entry that deserializes to null produces an error dialog
 * naming the Id. HTTP and network failures show nothing.
 */
using System.Collections;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Components;
using Hope.Common.Code;
using Hope.Common.Protocol;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(UIButton))]
public class 读取配置 : MonoBehaviour
{
    public int Id;
    private UIButton _button;

    void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.LogErrorFormat("ReadSystemConfigButton 按钮不存在 {0}", gameObject.name);
            return;
        }
        // Each Awake adds a new PointerClick behaviour listener; a repeated click starts another
        // independent download.
        _button.behaviours.AddBehaviour(UIBehaviour.Name.PointerClick).Event.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        StartCoroutine(LoadConfig());
    }

    IEnumerator LoadConfig()
    {
        // Id is appended as the id query value, so Id 3 ends the URL with id=3.
        string url = "https://config.example/api/config/read?id=" + Id;

        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();

            if (!request.isHttpError && !request.isNetworkError)
            {
                // JsonConvert returns null for a JSON null body, which leads to the else branch;
                // malformed JSON throws instead.
                AnnouncementObject config = JsonConvert.DeserializeObject<AnnouncementObject>(request.downloadHandler.text);

                if (config != null)
                {
                    提示框视图.Instance.Show(config.title, config.content);
                }
                else
                {
                    提示框视图.Instance.Show("读取配置", string.Format("配置错误({0})", Id));
                }
            }
        }
    }
}
