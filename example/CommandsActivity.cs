// The start's commands for the activities: what the dice lottery's QR ticket holds.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class StartHost
    {
        /// <summary>
        /// Decodes the Image sprite's whole texture with ZXing's BarcodeReader and logs "QR none"
        /// when nothing decodes. It throws when there is no Image or no sprite.
        /// </summary>
        [Command("qr", "<objectPath>: decodes (ZXing) the QR code shown by the object's Image")]
        static void Qr(string[] a)
        {
            Need(a, 1, "qr <objectPath>");
            Image image = Obj(a[0]).GetComponent<Image>();
            Texture2D tex = image != null && image.sprite != null ? image.sprite.texture : throw new CommandException("no picture on " + a[0]);
            ZXing.Result result = new ZXing.BarcodeReader().Decode(tex.GetPixels32(), tex.width, tex.height);
            Log("QR " + (result == null ? "none" : result.Text));
        }
    }
}
