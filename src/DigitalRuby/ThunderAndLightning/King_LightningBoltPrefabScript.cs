using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// A named lightning bolt prefab; each call fires a bolt from one world point to another.
    /// </summary>
    public class King_LightningBoltPrefabScript : MonoBehaviour
    {
        public Vector3 LastStart;
        public Vector3 LastEnd;

        public void CallLightning(Vector3 start, Vector3 end)
        {
            LastStart = start;
            LastEnd = end;
            Debug.LogFormat("{0}: lightning {1} -> {2}", name, start, end);
        }
    }
}
