// Stand-in for the UniGif player: loads a GIF from a URL or file, decodes its frames with StbImageSharp and shows them on its RawImage.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;
using UnityEngine.UI;

public class UniGifImage : MonoBehaviour
{
    public enum State { None, Loading, Ready, Playing, Pause }

    public State nowState = State.None;
    private readonly List<Texture2D> frames = new List<Texture2D>();
    private readonly List<float> delays = new List<float>();
    private int frame;
    private float frameTime;

    public int width { get; private set; }
    public int height { get; private set; }

    // url: http(s)://, file:// or a plain file path. Ends once the GIF is decoded (and playing, with autoPlay).
    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true)
    {
        nowState = State.Loading;
        WWW www = new WWW(url.Contains("://") ? url : "file://" + url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("UniGifImage: " + url + " " + www.error);
            nowState = State.None;
            yield break;
        }
        try
        {
            Decode(www.bytes);
        }
        catch (System.Exception e)
        {
            Debug.LogError("UniGifImage: cannot decode " + url + ": " + e.Message);
            nowState = State.None;
            yield break;
        }
        nowState = State.Ready;
        EngineHost.Log("[UniGif] " + url + ": " + frames.Count + " frames " + width + "x" + height);
        if (autoPlay)
        {
            Play();
        }
    }

    public void Play()
    {
        if (frames.Count == 0)
        {
            return;
        }
        nowState = State.Playing;
        Show();
    }

    private void Decode(byte[] bytes)
    {
        frames.Clear();
        delays.Clear();
        frame = 0;
        frameTime = 0;
        foreach (AnimatedFrameResult f in ImageResult.AnimatedGifFramesFromStream(new MemoryStream(bytes), ColorComponents.RedGreenBlueAlpha))
        {
            // Stb gives rows top first; textures keep the bottom row first.
            var pixels = new Color32[f.Width * f.Height];
            for (int y = 0; y < f.Height; y++)
            {
                for (int x = 0; x < f.Width; x++)
                {
                    int i = ((f.Height - 1 - y) * f.Width + x) * 4;
                    pixels[y * f.Width + x] = new Color32(f.Data[i], f.Data[i + 1], f.Data[i + 2], f.Data[i + 3]);
                }
            }
            var tex = new Texture2D(f.Width, f.Height, TextureFormat.RGBA32, false);
            tex.SetPixels32(pixels);
            tex.Apply();
            frames.Add(tex);
            delays.Add(f.DelayInMs > 0 ? f.DelayInMs / 1000f : 0.1f);
            width = f.Width;
            height = f.Height;
        }
        if (frames.Count == 0)
        {
            throw new IOException("no frames");
        }
    }

    private void Show()
    {
        RawImage image = GetComponent<RawImage>();
        if (image != null)
        {
            image.texture = frames[frame];
        }
    }

    private void Update()
    {
        if (nowState != State.Playing || frames.Count < 2)
        {
            return;
        }
        frameTime += Time.deltaTime;
        if (frameTime >= delays[frame])
        {
            frameTime -= delays[frame];
            frame = (frame + 1) % frames.Count;
            Show();
        }
    }
}
