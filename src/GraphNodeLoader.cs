/*
 * A button click opens a node in a flow controller. The controller is picked from
 * FlowControllerManager by matching its object name to 分类, and then the node named 名字 is made
 * active. OpenNode does the same lookup from code, and it returns silently if the manager or the
 * controller is missing.
 */
using System.Linq;
using Doozy.Runtime.Nody;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class GraphNodeLoader : MonoBehaviour
{
    public string 分类;
    public string 名字;
    UIButton _button;

    void Awake()
    {
        _button = GetComponent<UIButton>();
        if (_button == null)
        {
            Debug.LogErrorFormat("帮助中心 按钮不存在 {0}", name);
            return;
        }

        // A pointer-click behaviour is added on the UIButton, so OnButtonClick runs on each click.
        _button.behaviours.AddBehaviour(UIBehaviour.Name.PointerClick).Event.AddListener(OnButtonClick);
    }

    void OnButtonClick()
    {
        // When several controllers share a name, FirstOrDefault takes the first one. This path
        // does not check FlowControllerManager.Instance for null, unlike OpenNode.
        var category = FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name == 分类);
        if (category == null)
        {
            Debug.LogError("Flow分类错误:" + 分类);
            return;
        }

        category.SetActiveNodeByName(名字);
    }

    public static void OpenNode(string category, string nodeName)
    {
        if (FlowControllerManager.Instance == null)
        {
            return;
        }

        var controller = FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name == category);
        if (controller == null)
        {
            return;
        }

        controller.SetActiveNodeByName(nodeName);
    }
}
