/*
 * Per-scene red-dot marker. The PlayerPrefs key includes Game0.AddressableLevelName, so markers
 * with the same name in different loaded scenes keep separate flags. Visibility is set in Awake
 * rather than Start.
 */
using Doozy.Runtime.UIManager.Components;
using NetGameClient.UI;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class 红点控制器 : MonoBehaviour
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

        // Runs only when the button was found, because the missing-button branch returns first.
        // Example: scene X and marker Dot give the key X_红点_Dot, and a stored 1 hides the marker.
        var rValue = PlayerPrefs.GetInt(Game0.AddressableLevelName + "_红点_" + RedItem.name, 0);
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
        PlayerPrefs.SetInt(Game0.AddressableLevelName + "_红点_" + RedItem.name, 1);
        RedItem.SetActive(false);
    }
}
