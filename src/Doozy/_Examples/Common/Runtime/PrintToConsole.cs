/*
 * Unity component with one public method that writes a given message to the Unity console log.
 */
using UnityEngine;

namespace Doozy._Examples.Common.Runtime
{
    public class PrintToConsole : MonoBehaviour
    {
        public void DebugLog(string message) => Debug.Log(message);
    }
}
