/*
 * Opens the configured Url through Application.OpenURL whenever the attached UIButton is clicked;
 * Awake adds the listener.
 */
using Doozy.Runtime.Mody;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(UIButton))]
public class 打开浏览器 : MonoBehaviour
{

    public string Url;
    
    private UIButton _button;
    
    private void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            UnityEngine.Debug.LogErrorFormat("打开浏览器 按钮不存在 {0}", gameObject.name);
            return;
        }

        _button.behaviours
            .AddBehaviour(Doozy.Runtime.UIManager.UIBehaviour.Name.OnClick).Event.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        Application.OpenURL(Url);
    }
}
