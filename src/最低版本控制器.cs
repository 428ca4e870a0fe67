using UnityEngine;

public class 最低版本控制器 : MonoBehaviour
{
    public int MinVersionCode;
    public GameObject Target;
    
    // Start is called before the first frame update
    void Start()
    {
        // Target is shown only when the app's version code is below MinVersionCode, and hidden
        // otherwise.
        if (JavaManager.VersionCode < MinVersionCode)
        {
            Target.SetActive(true);
        }
        else
        {
            Target.SetActive(false);
        }
    }
}
