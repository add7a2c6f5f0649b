// Stand-in for the screenshot and gallery plug-in: blank placeholder captures of the screen's size, gallery = <persistentDataPath>/Gallery/<album>.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager : MonoBehaviour
{
    public static event Action ScreenshotFinishedSaving;
    public static event Action ScreenshotFinishedSaving_Bobing;
    public static int ScreenShotNumber;
    // Full path of the last capture in the data folder.
    public static string shareImageName;

    public static string GalleryFolder(string albumName)
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, "Gallery"), albumName);
    }

    // Captures the screen into <persistentDataPath>/<name>_<n>_<date>.png and the album; callback raises the event.
    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return new WaitForEndOfFrame();
        Capture(fileName, albumName);
        if (callback)
        {
            ScreenshotFinishedSaving?.Invoke();
        }
    }

    public static IEnumerator Save_Bobing(string fileName, string albumName, bool callback)
    {
        yield return new WaitForEndOfFrame();
        Capture(fileName, albumName);
        if (callback)
        {
            ScreenshotFinishedSaving_Bobing?.Invoke();
        }
    }

    // Copies path (or path/fileName) into the album; when no such picture exists, the screen is captured there first.
    public static IEnumerator SavePicToGallery(string path, string fileName, string albumName)
    {
        yield return new WaitForEndOfFrame();
        string source = File.Exists(path) ? path : Path.Combine(path, fileName);
        if (!File.Exists(source))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(source));
            File.WriteAllBytes(source, BlankScreen());
        }
        ToGallery(source, albumName, fileName);
    }

    // Copies the given video, or the recorder's last one when videoPath is empty, into the album.
    public static IEnumerator SaveVideoToGallery(string fileName, string albumName, string videoPath)
    {
        yield return null;
        string source = string.IsNullOrEmpty(videoPath) ? Everyplay.LastVideoPath : videoPath;
        if (source == null || !File.Exists(source))
        {
            Debug.LogWarning("ScreenshotManager: no video to save (" + source + ")");
            yield break;
        }
        ToGallery(source, albumName, fileName + "_" + DateTime.Now.ToString("dd-MM-yy-HH-mm-ss") + Path.GetExtension(source));
    }

    private static void Capture(string fileName, string albumName)
    {
        ScreenShotNumber++;
        string name = fileName + "_" + ScreenShotNumber + "_" + DateTime.Now.ToString("dd-MM-yy-HH-mm-ss") + ".png";
        shareImageName = Path.Combine(Application.persistentDataPath, name);
        File.WriteAllBytes(shareImageName, BlankScreen());
        ToGallery(shareImageName, albumName, name);
    }

    private static byte[] BlankScreen()
    {
        var tex = new Texture2D(Math.Max(Screen.width, 1), Math.Max(Screen.height, 1), TextureFormat.RGB24, false);
        byte[] png = tex.EncodeToPNG();
        Destroy(tex);
        return png;
    }

    private static void ToGallery(string source, string albumName, string name)
    {
        string dir = GalleryFolder(albumName);
        Directory.CreateDirectory(dir);
        string target = Path.Combine(dir, name);
        File.Copy(source, target, true);
        EngineHost.Log("[ScreenshotManager] saved " + target);
    }
}
