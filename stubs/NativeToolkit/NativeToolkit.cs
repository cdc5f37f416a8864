// Stand-in for NativeToolkit (plain replacement so the project's code runs): screenshot saving to the album.
using System;
using System.IO;
using UnityEngine;

public static class NativeToolkit
{
    public static event Action<string> OnScreenshotSaved;

    /// <summary>Saves a blank placeholder image to persistentDataPath/albumName/fileName.fileType and reports its path.</summary>
    public static void SaveScreenshot(string fileName, string albumName, string fileType)
    {
        string folder = Path.Combine(Application.persistentDataPath, albumName ?? "");
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, fileName + "." + fileType);
        File.WriteAllBytes(path, new byte[0]);
        Debug.Log("NativeToolkit.SaveScreenshot(), path:" + path);
        if (OnScreenshotSaved != null) OnScreenshotSaved(path);
    }
}
