/*
 * Shows a red-dot marker until its button is first clicked, and remembers the click across
 * sessions in PlayerPrefs under "红点_" plus the marker's name. Awake hooks the click, and Start
 * sets the marker's visibility.
 */
using Doozy.Runtime.UIManager.Components;
using UnityEngine;
[RequireComponent(typeof(UIButton))]
public class 全局红点控制器 : MonoBehaviour
{
    public GameObject RedItem;

    private UIButton _button;

    private void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            UnityEngine.Debug.LogErrorFormat("ReadSystemConfigButton 按钮不存在 {0}", gameObject.name);
            return;
        }

        _button.behaviours
            .AddBehaviour(Doozy.Runtime.UIManager.UIBehaviour.Name.OnClick).Event.AddListener(OnButtonClick);
    }

    private void Start()
    {
        // A stored 1 means the button was already clicked and hides the marker; the default 0, or
        // any other value, shows it. Markers with the same name share one flag.
        var rValue = PlayerPrefs.GetInt("红点_" + RedItem.name, 0);
        Debug.LogFormat("vvvvvvvvvvvvvvvvvvvvvv="+rValue);
        if (rValue == 1)
        {
            RedItem.SetActive(false);
        }
        else
        {
            RedItem.SetActive(true);
        }
    }

    private void OnButtonClick()
    {
        PlayerPrefs.SetInt("红点_" + RedItem.name, 1);
        RedItem.SetActive(false);
    }
}
