// Stand-in for Unity's engine API (UnityEngine): drawing data (renderers, materials, shaders, textures), cameras,
// the reflection probe, particle systems, GUI and the screen. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Renderer : Component
{
    public bool enabled = true;
    Material[] m_Materials = new Material[0];

    // The same Material objects each time; material is the first.
    public Material[] materials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }
    public Material material
    {
        get
        {
            if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
            return m_Materials[0];
        }
        set
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
        }
    }

    internal override void OnCloned() => m_Materials = (Material[])m_Materials.Clone();
}

public class MeshRenderer : Renderer { }

public class Shader : Object
{
    static readonly Dictionary<string, Shader> known = new();
    public static Shader Find(string name) => known.TryGetValue(name, out Shader s) ? s : known[name] = new Shader { name = name };
}

public class Material : Object
{
    public Shader shader;
    public Dictionary<string, Color> colors = new();
    public Dictionary<string, Texture> textures = new();
    public Dictionary<string, float> floats = new();

    public Material(Shader shader) { this.shader = shader; }

    // colors["_Color"], white until set.
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public void SetColor(string name, Color value) => colors[name] = value;
    public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : Color.clear;
    public void SetTexture(string name, Texture value) => textures[name] = value;
    public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
    public void SetFloat(string name, float value) => floats[name] = value;
    public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
}

public enum TextureFormat { ARGB32 }

public class Texture : Object { }

public class Texture2D : Texture
{
    readonly Color[] m_Pixels;

    public Texture2D(int width, int height)
    {
        this.width = Math.Max(1, width);
        this.height = Math.Max(1, height);
        m_Pixels = new Color[this.width * this.height];
    }
    public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

    public int width { get; }
    public int height { get; }

    // Coordinates wrap round: x mod width, y mod height, negative ones too.
    int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;
    public Color GetPixel(int x, int y) => m_Pixels[Index(x, y)];
    public void SetPixel(int x, int y, Color color) => m_Pixels[Index(x, y)] = color;
    public void Apply() { }
}

public class Camera : Behaviour
{
    // The first enabled camera on an active object tagged "MainCamera".
    public static Camera main
    {
        get
        {
            foreach (Object o in Host.FindAll(typeof(Camera)))
                if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
            return null;
        }
    }

    // Straight ahead (+z) from the camera, one world unit a screen pixel away from the screen's centre.
    public Ray ScreenPointToRay(Vector3 position) =>
        new Ray { origin = transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0) };
}

public class ReflectionProbe : Behaviour
{
    public int renderCount;
    public int RenderProbe()
    {
        Host.Print("[probe] rendered");
        return ++renderCount;
    }
}

public class ParticleSystem : Component { }

public enum ScaleMode { StretchToFill }

public static class GUI
{
    public static int depth;
    // The texture of the last DrawTexture call.
    public static Texture lastDrawn;
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) => lastDrawn = image;
}

public static class Screen
{
    public static int width = 1280, height = 720;
    public static void SetResolution(int width, int height, bool fullscreen)
    {
        Screen.width = width;
        Screen.height = height;
        Host.Print("[resolution] " + width + "x" + height);
    }
}
