// Stand-in for the runtime OBJ model loader: reads the .obj's vertices and faces into a mesh on its object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class OBJ : MonoBehaviour
{
    public bool loaded { get; private set; }

    // path: a local file, or a URL read through WWW.
    public void StartLoad(string path)
    {
        if (path.Contains("://"))
        {
            StartCoroutine(LoadUrl(path));
            return;
        }
        try
        {
            Build(Path.GetFileNameWithoutExtension(path), File.ReadAllText(path));
        }
        catch (Exception e)
        {
            Debug.LogError("OBJ: cannot load " + path + ": " + e.Message);
        }
    }

    private IEnumerator LoadUrl(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("OBJ: " + url + " " + www.error);
            yield break;
        }
        Build(Path.GetFileNameWithoutExtension(url), www.text);
    }

    // "v x y z" and "f a b c ..." (a = i, i/t or i/t/n, 1-based or negative); polygons become triangle fans.
    // OBJ is right-handed: x is mirrored and the winding reversed for Unity.
    private void Build(string name, string text)
    {
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        foreach (string raw in text.Split('\n'))
        {
            string[] p = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length >= 4 && p[0] == "v")
            {
                vertices.Add(new Vector3(-Num(p[1]), Num(p[2]), Num(p[3])));
            }
            else if (p.Length >= 4 && p[0] == "f")
            {
                var face = new int[p.Length - 1];
                for (int i = 0; i < face.Length; i++)
                {
                    int index = int.Parse(p[i + 1].Split('/')[0], CultureInfo.InvariantCulture);
                    face[i] = index < 0 ? vertices.Count + index : index - 1;
                }
                for (int i = 1; i + 1 < face.Length; i++)
                {
                    triangles.Add(face[0]);
                    triangles.Add(face[i + 1]);
                    triangles.Add(face[i]);
                }
            }
        }
        var mesh = new Mesh { name = name, vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        MeshFilter filter = GetComponent<MeshFilter>();
        (filter != null ? filter : gameObject.AddComponent<MeshFilter>()).mesh = mesh;
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            renderer = gameObject.AddComponent<MeshRenderer>();
        }
        if (renderer.sharedMaterial == null)
        {
            renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        }
        loaded = true;
        EngineHost.Log("[OBJ] " + name + ": " + vertices.Count + " vertices, " + triangles.Count / 3 + " triangles");
    }

    private static float Num(string s)
    {
        return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
