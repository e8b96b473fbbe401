/*
 * Saves a game view screenshot into a folder under the project's Assets directory when run from
 * the context menu, and works in edit mode too. The folder is created first if it is missing.
 */
using UnityEngine;
using System.IO;
using System;

[ExecuteInEditMode()]
public class Screenshoter :MonoBehaviour
{
    public enum FormatImage
    {
        jpeg,
        png,
        bmp
    }
    [Header("Путь куда сохранить")]
    public string Path = "/Screenshots/";
    [Header("Название файла")]
    public string NameScreenshotFile = "Screenshot";
    [Header("Расширение файла")]
    public FormatImage Format = FormatImage.png;
    [Header("Множитель размера выбранного раширения (Чем больше качество тем больше ждать пока сделается скриншот)")]
    [Range(1, 10)]
    public int SuperSize = 1;

    [ContextMenu("Screenshot")]
    public void Screenshot()
    {
        Debug.Log(Application.dataPath);
        if (!Directory.Exists(Application.dataPath + Path))
        {
            Directory.CreateDirectory(Application.dataPath + Path);
        }
        // SuperSize multiplies the resolution, e.g. 3 turns 1920x1080 into 5760x3240.
        Application.CaptureScreenshot("Assets/" + Path + NameScreenshotFile + "." + Format.ToString(), SuperSize);
    }
}
