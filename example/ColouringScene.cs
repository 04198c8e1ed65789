// The host's part for the colouring screen: builds it as its scene would, with the objects that
// CApplication and CPKPicture look up by name. Missing art (button textures, materials, the relleno
// texture) is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;

public static class ColouringScene
{
    public const float CameraSize = 5.7f;

    static Material Blank(Texture2D texture = null)
    {
        Material m = new Material(Shader.Find("Unlit/Transparent"));
        m.mainTexture = texture;
        return m;
    }

    static Texture2D BlankTexture(int width, int height)
    {
        Texture2D t = new Texture2D(width, height);
        Color32[] pixels = t.GetPixels32();
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = new Color32(255, 255, 255, 255);
        }
        t.SetPixels32(pixels);
        t.Apply();
        return t;
    }

    static GameObject Button(string name, PrimitiveType type, Vector3 position, float scale)
    {
        GameObject go = GameObject.CreatePrimitive(type);
        go.name = name;
        go.transform.position = position;
        go.transform.localScale = new Vector3(scale, scale, 0.1f);
        return go;
    }

    // The picture to colour with its layers Back, Lines and Border; the relleno material's texture
    // is a blank of the picture's size.
    public static CPKPicture Picture(Texture2D outline, Vector3 position)
    {
        GameObject go = new GameObject("ColouringPicture");
        go.SetActive(false);
        go.transform.position = position;
        go.transform.localScale = new Vector3(9, 9f * outline.height / outline.width, 1);
        GameObject back = Button("Back", PrimitiveType.Quad, Vector3.zero, 1);
        GameObject lines = Button("Lines", PrimitiveType.Quad, Vector3.zero, 1);
        GameObject border = Button("Border", PrimitiveType.Quad, Vector3.zero, 1);
        foreach (GameObject layer in new[] { back, lines, border })
        {
            layer.transform.SetParent(go.transform, false);
        }
        lines.transform.localPosition = new Vector3(0, 0, -0.001f);
        border.transform.localPosition = new Vector3(0, 0, 0.003f);
        back.GetComponent<Renderer>().sharedMaterial = Blank();
        lines.GetComponent<Renderer>().sharedMaterial = Blank(outline);
        border.GetComponent<Renderer>().sharedMaterial = Blank();
        CPKPicture picture = go.AddComponent<CPKPicture>();
        picture.picture = outline;
        picture._matRell = Blank(BlankTexture(outline.width, outline.height));
        go.SetActive(true);
        return picture;
    }

    // The whole screen: camera, AppManager, the Auxiliar image, the picture and the Application
    // object with its buttons; returns the Application's script.
    public static CApplication Build(Texture2D[] pictures)
    {
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.orthographicSize = CameraSize;
        // The colouring screen shows the fill, not the relleno layer.
        cam.cullingMask = ~(1 << LayerMask.NameToLayer("UI2"));
        cam.transform.position = new Vector3(0, 0, -10);
        new GameObject("AppManager").AddComponent<AppManager>();
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        new GameObject("Auxiliar", typeof(RectTransform), typeof(Image)).transform.SetParent(canvas.transform, false);

        CPKPicture picture = Picture(pictures[0], new Vector3(0.5f, 0, 0));

        GameObject app = new GameObject("Application");
        app.SetActive(false);
        Button("Pointer", PrimitiveType.Quad, Vector3.zero, 0.3f);
        Button("Draw", PrimitiveType.Cube, new Vector3(6.3f, -2.6f, 0), 1);
        Button("Fill", PrimitiveType.Cube, new Vector3(6.3f, -3.8f, 0), 1);
        Button("Cube", PrimitiveType.Cube, new Vector3(6.3f, 4.6f, 0), 1.2f);
        for (int i = 1; i <= 8; i++)
        {
            Button("Color-" + i, PrimitiveType.Cube, new Vector3(-4f + (i - 1) * 1.1f, -5.1f, 0), 0.8f);
        }
        for (int i = 1; i <= 4; i++)
        {
            Button("Brush-" + i, PrimitiveType.Cube, new Vector3(6.3f, 2.8f - (i - 1) * 1.1f, 0), 0.8f);
        }
        CApplication script = app.AddComponent<CApplication>();
        script.textures = pictures;
        script.colors = new[] { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.black, Color.white };
        script.draw_normal = script.draw_over = script.fill_normal = script.fill_over = BlankTexture(1, 1);
        script.brush_normal = script.brush_selected = BlankTexture(1, 1);
        script.solidMaterial = Blank();
        script.borderMaterial = Blank();
        script.picture = picture;
        app.SetActive(true);
        return script;
    }

    // The screen pixel under a world point, for feeding the mouse.
    public static Vector3 ScreenPoint(Vector3 world)
    {
        float halfWidth = CameraSize * Screen.width / Screen.height;
        return new Vector3((world.x / (2 * halfWidth) + 0.5f) * Screen.width, (world.y / (2 * CameraSize) + 0.5f) * Screen.height, 0);
    }

    // Presses the left button at a screen point for one frame, then releases it.
    public static void Click(Vector3 screen)
    {
        Input.mousePosition = screen;
        Input.SetMouseButton(0, true);
        Engine.RunFrame();
        Input.SetMouseButton(0, false);
        Engine.RunFrame();
    }

    // Presses at one point, moves in steps to the other, one frame a step, then releases.
    public static void Drag(Vector3 from, Vector3 to, int steps)
    {
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        for (int i = 0; i <= steps; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, to, (float)i / steps);
            Engine.RunFrame();
        }
        Input.SetMouseButton(0, false);
        Engine.RunFrame();
    }
}
