/*
 * Makes the attached UIButton, when clicked, pass the Inspector-set AppId and AppUrl to
 * JavaManager.UpdateOtherApp.
 */
using Doozy.Runtime.Mody;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class OpenTapTapApp : MonoBehaviour
{
    public string AppId;
    public string AppUrl;
    private UIButton _button;

    private void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.LogErrorFormat( "OpenTapTapApp 按钮不存在 {0}" ,  gameObject.name  );
            return;
        }
        // The click behaviour is added at runtime, so no Inspector wiring is needed.
        var modyEvent =(ModyEvent) _button.behaviours.AddBehaviour(UIBehaviour.Name.PointerClick);
        modyEvent.Event.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        JavaManager.Instance.UpdateOtherApp(this.AppId, this.AppUrl);
    }
}
