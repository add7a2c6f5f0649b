using UnityEngine;
using System.IO;
using ZXing;
using UnityEngine.UI;

/// <summary>
/// Renders a string as a 256x256 QR texture, then decodes that texture's own pixels back with
/// ZXing.
/// </summary>
public class GenerateQRCode : MonoBehaviour {
    private static GenerateQRCode instance;
	public Texture2D _texture;
    public string content;
    Color32[] qrPixels;
    BarcodeReader barcodeReader;


    RectTransform rec;
    Image image;

	public static GenerateQRCode GetInstance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }
    /// <summary>
    /// OnInit must run before OnGUI, which reads rec, image and _texture on every GUI event.
    /// </summary>
    public void OnInit(string content)
    {
        rec = transform as RectTransform;
        image = GetComponent<Image>();
        _texture = new Texture2D(256, 256);
        this.content = content;
        barcodeReader = new BarcodeReader();
        GenerateImage();
        // Recognition reads qrPixels, so it has to follow GenerateImage.
        Recognition();
    }

	void GenerateImage()
	{
		///如果content不为空则返回Color32数组（数据流）数组渲染至Texture2D
		switch (content)
		{
			// A null content leaves the texture blank and qrPixels unset.
			case null:
				break;
			default:
                    Color32[] pixels = Encode(content, _texture.width, _texture.height);
					_texture.SetPixels32(pixels);
					_texture.Apply();
                    qrPixels = pixels;
				break;
		}
	}

	private static Color32[] Encode(string textForEncoding, int width, int height)
	{
		var writer = new BarcodeWriter()
		{
			Format = BarcodeFormat.QR_CODE,
			Options = new ZXing.QrCode.QrCodeEncodingOptions
			{
				Height = height,
				Width = width
			}
		};
		// Write returns width*height pixels, matching the 256x256 texture passed to SetPixels32.
		return writer.Write(textForEncoding);
	}

    void OnGUI()
    {
        // The sprite rect is taken from sizeDelta, so the RectTransform must not be larger than
        // the 256x256 texture. A sprite is made only once for each texture OnInit makes.
        if (image.sprite == null || image.sprite.texture != _texture)
        {
            image.sprite = Sprite.Create(_texture, new Rect(0, 0, rec.sizeDelta.x, rec.sizeDelta.y), new Vector2(.5f, .5f));
        }
        // 1.9765625 is 506/256.
        this.gameObject.transform.localScale = new Vector3(1.9765625f, 1.9765625f, 0);
    }

    public void Recognition()
    {
        // Decode reads the pixel array produced by Encode for this same texture; a null content
        // leaves none, and Decode returns null when it reads no code.
        if (qrPixels == null) return;
        Result result = barcodeReader.Decode(qrPixels, _texture.width, _texture.height);
        if (result == null) return;
        BarcodeFormat format = result.BarcodeFormat;
        switch (format)
        {
            case BarcodeFormat.QR_CODE:
            default:
                break;
        }
    }
}
