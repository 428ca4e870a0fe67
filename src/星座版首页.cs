using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour with empty Start and Update, so it adds no behaviour.
/// </summary>
public class 星座版首页 : UnityEngine.MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
