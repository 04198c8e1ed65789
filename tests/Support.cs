// The host's part for the tests: a fresh engine and folders, scenes built as a scene file would.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
    // The app's packaged data folder (src/).
    public static string SrcDir
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "App.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return Path.Combine(dir, "src");
        }
    }

    // A new world: no objects, an empty persistent folder (its own, so the gallery beside it is
    // this test's), the app's data folder.
    public static string Reset()
    {
        Engine.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"), "files");
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        Application.dataPath = SrcDir;
        return dir;
    }

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    // A script whose fields are set before it wakes, as a scene file sets them.
    public static T Script<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        T script = go.AddComponent<T>();
        if (set != null)
        {
            set(script);
        }
        go.SetActive(true);
        return script;
    }

    public static Texture2D Texture(int width, int height, Color color)
    {
        Texture2D t = new Texture2D(width, height);
        Color[] pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = color;
        }
        t.SetPixels(pixels);
        t.Apply();
        return t;
    }

    // AppManager and Artista, kept across scenes, with the scene's default artist.
    public static Artista Managers()
    {
        Script<AppManager>("AppManager");
        return Script<Artista>("Artista", a =>
        {
            a.nameDefault = "Artista";
            a.musicDefault = true;
            a.navDefault = false;
            a.imageDefault = Texture(4, 4, Color.blue);
            a.nameImageDefault = "default";
        });
    }

    public static Camera MainCamera()
    {
        Camera cam = Obj("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    public static void Frames(int count, float seconds = 0.1f)
    {
        Engine.RunFrames(count, seconds);
    }
}
