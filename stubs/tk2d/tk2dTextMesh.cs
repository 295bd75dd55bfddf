// Stands in for 2D Toolkit's tk2dTextMesh. No font is drawn: the text mesh keeps its text and
// colour, and its mesh's bounds follow the text (a fixed size per character and per line,
// anchored at the upper left), so callers can measure the text right after setting it.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    const float CharWidth = 10f;
    const float LineHeight = 20f;

    public Color color = Color.white;

    string _text = string.Empty;
    // Each text mesh has its own mesh; a copy makes a new one.
    [NonSerialized]
    Mesh mesh;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value ?? string.Empty;
            UpdateMesh();
        }
    }

    public void Commit()
    {
        UpdateMesh();
    }

    void Awake()
    {
        UpdateMesh();
    }

    void UpdateMesh()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
        {
            return;
        }
        if (mesh == null)
        {
            mesh = new Mesh();
            filter.sharedMesh = mesh;
        }
        string[] lines = _text.Length == 0 ? new string[0] : _text.Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Math.Max(longest, line.Length);
        }
        float width = longest * CharWidth, height = lines.Length * LineHeight;
        mesh.bounds = new Bounds(new Vector3(width / 2, -height / 2, 0), new Vector3(width, height, 0));
    }
}
