// The start's commands for the activities: what the dice lottery's QR ticket holds.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class StartHost
    {
        [Command("qr", "<objectPath>: decodes (ZXing) the QR code shown by the object's Image")]
        static void Qr(string[] a)
        {
            Need(a, 1, "qr <objectPath>");
            Image image = Obj(a[0]).GetComponent<Image>();
            Texture2D tex = image != null && image.sprite != null ? image.sprite.texture : throw new CommandException("no picture on " + a[0]);
            // Through reflection: the binding's base types live in zxing.dll, which the start does not reference.
            System.Type reader = typeof(ScreenshotManager).Assembly.GetType("ZXing.BarcodeReader");
            object result = reader.GetMethod("Decode", new[] { typeof(Color32[]), typeof(int), typeof(int) })
                .Invoke(System.Activator.CreateInstance(reader), new object[] { tex.GetPixels32(), tex.width, tex.height });
            Log("QR " + (result == null ? "none" : result.GetType().GetProperty("Text").GetValue(result)));
        }
    }
}
