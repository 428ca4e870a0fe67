using UnityEngine;

/// <summary>
/// The main menu's page slider: shows the chosen page and hides the others.
/// </summary>
public class SliderControl : MonoBehaviour
{
    public static SliderControl Instance;
    public GameObject[] Pages;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Pages count from 1, as Game0.Game0Page does.
    /// </summary>
    public void OnButtonClick(byte page)
    {
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].SetActive(i == page - 1);
        }
    }
}
