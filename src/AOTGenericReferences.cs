/*
 * Unity component with one public method whose body is empty.
 */
using UnityEngine;

public class AOTGenericReferences : MonoBehaviour
{
    public void RefMethods()
    {

    }
}
