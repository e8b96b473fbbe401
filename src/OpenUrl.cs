/*
 * OpenLink hands the serialized link string to Application.OpenURL.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{

    public string link;

    public void OpenLink()
    {
        Application.OpenURL(link);
    }
}
