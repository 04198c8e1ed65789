/*
 * Tests the Versionar2 colouring and sticker scene. Load rebuilds the scene as its file would,
 * under a CanvasManager kept across loads. The tests then drive mode switches, painting saves,
 * spawners, drags, the bin and colour buttons, checking object order, positions, textures and the
 * camera. Mode packs the visible scene state into one comma-separated string, so a whole mode can
 * be compared at once. The static textures array is filled by Load and read by a test that checks
 * which fill texture is in use.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StickerTests
{
    /// <summary>
    /// The red and green fill textures given to CanvasManager, in that order, so index 1 is green.
    /// </summary>
    static Texture2D[] textures;

    static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // The scenario: Escenario1's index, BG1, BG2, Papelera, toolbar, camera colour c1, mask.
    static string Mode()
    {
        // Escenario1 is created second under Escenarios, so it starts at index 1 unless the code
        // moves it; painting mode expects 0. The toolbar entry is False when GameObject.Find
        // returns null.
        return string.Join(",", GameObject.Find("Escenario1").transform.GetSiblingIndex(), Find<Image>("BG1").enabled, Find<Image>("BG2").enabled,
            Find<Image>("Papelera").enabled, (bool)GameObject.Find("ToolbarVersionar"), Camera.main.backgroundColor == Color.gray, Camera.main.cullingMask);
    }

    static GameObject Box(string name, Transform parent, float size, Vector3 at, params System.Type[] types)
    {
        // Every box has a RectTransform, an Image and a BoxCollider2D plus any extra types; size
        // is the side of the square collider.
        GameObject go = Host.Obj(name, parent, new[] { typeof(RectTransform), typeof(Image), typeof(BoxCollider2D) }.Concat(types).ToArray());
        go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        go.transform.localPosition = at;
        return go;
    }

    // Versionar2 built as its scene file would, loaded under a kept CanvasManager; one frame run.
    static CanvasManager Load()
    {
        Host.Reset();
        Host.Managers();
        // An 8x8 clear outline with one red pixel at index 3*8+2. Job05 expects that pixel black
        // in the saved painting and the rest filled red.
        Texture2D outline = Host.Texture(8, 8, Color.clear);
        Color[] px = outline.GetPixels();
        px[3 * 8 + 2] = Color.red;
        outline.SetPixels(px);
        textures = new[] { Host.Texture(8, 8, Color.red), Host.Texture(8, 8, Color.green) };
        CanvasManager cm = Host.Script<CanvasManager>("CanvasManager", c =>
        {
            c._textureList = new[] { outline, outline }.ToList();
            c._materialList = textures.Select(t => new Material(Shader.Find("Unlit/Transparent")) { mainTexture = t }).ToList();
            c.c1 = Color.gray;
            c.c2 = Color.white;
        });
        // Kept so it survives SceneManager.LoadScene and still holds its lists when Versionar2
        // builds.
        Object.DontDestroyOnLoad(cm);
        Engine.RegisterScene("Versionar2", () =>
        {
            Camera cam = Host.MainCamera();
            // The camera starts without the UI2 layer; painting mode is expected to add that bit.
            cam.cullingMask = ~(1 << LayerMask.NameToLayer("UI2"));
            cam.backgroundColor = Color.gray;
            Transform canvas = Host.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
            Transform scenarios = Host.Obj("Escenarios", canvas).transform;
            Host.Obj("Escenario2", scenarios);
            Host.Obj("Escenario1", scenarios);
            Host.Obj("BG1", canvas, typeof(Image));
            Host.Obj("BG2", canvas, typeof(Image));
            Host.Obj("ToolbarVersionar", canvas);
            Host.Obj("RootObjs", canvas, typeof(RectTransform));
            Host.Obj("Auxiliar", canvas, typeof(RectTransform), typeof(Image));
            // The bin sits at (400,-300) with a 100-wide square collider and two empty sprite
            // slots.
            Box("Papelera", canvas, 100, new Vector3(400, -300, 0), typeof(paperbin)).GetComponent<paperbin>()._sprites = new Sprite[2];
            GameObject prefabs = Host.Obj("Prefabs");
            prefabs.SetActive(false);
            GameObject sticker = Box("Sticker", prefabs.transform, 50, Vector3.zero, typeof(ObjectController));
            for (int i = 0; i < 2; i++)
            {
                InstanceStatic s = Host.Script<InstanceStatic>("Spawner" + i, x =>
                {
                    // The lambda captures i, but Script calls it at once, so each spawner gets its
                    // own id, 0 or 1.
                    x._id = i;
                    x._objeto = sticker;
                    x._instanceRoot = GameObject.Find("RootObjs");
                }, canvas);
                // Hooks sit at (100,0) and (100,50). Stickers are expected at the hook, and a
                // second one from the same spawner at (+10,-10) from it.
                Host.Obj("hook", s.transform, typeof(RectTransform)).transform.localPosition = new Vector3(100, 50 * i, 0);
                // The clip lets tests check whether spawning plays a sound.
                s.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("pop", 44100, 1, 44100, false);
            }
            foreach (string name in new[] { "Color1", "Color2", "Eraser" })
            {
                // Color2 holds blue and the other two hold white; each button gets a child Slot.
                Host.Obj("Slot", Host.Script<ColorManagement>(name, c => c._color = name == "Color2" ? Color.blue : Color.white, canvas).transform);
            }
            // The brush marker starts under a Slot found by name, and the colour buttons move it.
            Host.Obj("Brush", GameObject.Find("Slot").transform, typeof(RectTransform), typeof(Image));
            CPKPicture picture = ColouringScene.Picture(Host.Texture(8, 8, Color.clear), Vector3.zero);
            picture._cip = picture.gameObject.AddComponent<CameraImagePicker>();
        });
        SceneManager.LoadScene("Versionar2");
        // One frame runs before the test acts.
        Engine.RunFrame();
        return cm;
    }

    [Fact]
    public void Job05_SavedPaintingIsShownAndPlacedAsSticker()
    {
        CanvasManager cm = Load();
        string sticker = Mode();
        // Painting mode is expected to use the sticker-mode camera mask plus the UI2 bit.
        int painting = Camera.main.cullingMask | 1 << LayerMask.NameToLayer("UI2");
        Transform root = GameObject.Find("RootObjs").transform;
        CPKPicture cpk = Find<CPKPicture>("ColouringPicture");
        cm.ChangueMode();
        Assert.Equal("0,False,False,False,False,False," + painting, Mode());
        cpk.CallSaveTexture();
        Host.Frames(3);
        Assert.True(File.Exists(Application.persistentDataPath + "/Auxiliar.png"));
        Texture2D shown = Find<Image>("Auxiliar").material.mainTexture as Texture2D;
        Color32[] px = shown.GetPixels32();
        // The outline pixel becomes black, and the fill pixel is red from fill texture 0.
        Assert.Equal(new Color32(0, 0, 0, 255), px[3 * 8 + 2]);
        Assert.Equal(new Color32(255, 0, 0, 255), px[0]);
        // Saving returns the scene to sticker mode exactly as before.
        Assert.Equal(sticker, Mode());
        Transform first = root.GetChild(0);
        Assert.Equal("Sticker", first.name);
        Assert.Same(shown, first.GetComponent<Image>().sprite.texture);
        // The first saved sticker lands on spawner 0's hook.
        Assert.Equal(new Vector3(100, 0, 0), first.localPosition);

        cm.ChangueMode();
        cpk.CallSaveTexture();
        Host.Frames(3);
        // A second save from the same spawner is offset by (+10,-10), to (110,-10).
        Assert.Equal(new Vector3(110, -10, 0), root.GetChild(1).localPosition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job06_SpawnerOpensPaintingStickersDragAndBin()
    {
        CanvasManager cm = Load();
        InstanceStatic s0 = Find<InstanceStatic>("Spawner0"), s1 = Find<InstanceStatic>("Spawner1");
        s1.Instanciar();
        Assert.True(s1.GetComponent<AudioSource>().isPlaying);
        // The id is still 0 after 11 frames and becomes 1 after 13, so the switch to painting is
        // delayed.
        Host.Frames(11);
        Assert.Equal(0, cm._id);
        Host.Frames(2);
        Assert.Equal(1, cm._id);
        // The fill layer now uses green texture 1, matching spawner 1.
        Assert.Same(textures[1], GameObject.Find("CapaRelleno").GetComponent<Renderer>().sharedMaterial.mainTexture);

        s0.InstanciarNoCanvas();
        s0.InstanciarNoCanvas();
        Transform root = GameObject.Find("RootObjs").transform;
        ObjectController a = root.GetChild(0).GetComponent<ObjectController>();
        Assert.Equal(new Vector3(110, -10, 0), root.GetChild(1).localPosition);
        a.Drag();
        // Dragging moves the sticker to the last index of the two.
        Assert.Equal(1, a.transform.GetSiblingIndex());
        // (420,-280) lies within the bin's 100-wide square around (400,-300).
        a.transform.localPosition = new Vector3(420, -280, 0);
        a.DeleteCheck();
        Assert.False(a);
        // Deleting gives one back to spawner 0, so its count goes from 2 to 1.
        Assert.Equal(1, s0._count);
    }

    [Fact]
    public void SpawnersDoNothingAtTheirMax()
    {
        CanvasManager cm = Load();
        InstanceStatic s1 = Find<InstanceStatic>("Spawner1");
        // At its max, Instanciar plays no sound, and no mode switch follows within three
        // one-second frames.
        s1._count = s1._max;
        s1.Instanciar();
        Assert.False(s1.GetComponent<AudioSource>().isPlaying);
        Host.Frames(3, 1f);
        Assert.Equal(0, cm._id);
        Instancer inst = Host.Obj("Instancer").AddComponent<Instancer>();
        inst._max = 2;
        inst._objeto = s1._objeto;
        inst._hook = s1._hook;
        Transform canvas = GameObject.Find("Canvas").transform;
        int n = canvas.childCount;
        for (int i = 0; i < 3; i++)
        {
            inst.Instanciar();
        }
        // Three calls with _max 2 add only two objects to the canvas.
        Assert.Equal(n + 2, canvas.childCount);
        // The second instance is expected at (110,40): spawner 1's hook at (100,50), offset by
        // (+10,-10).
        Assert.Equal(new Vector3(110, 40, 0), canvas.GetChild(n + 1).position);
    }

    [Fact]
    public void StickerOffTheBinStaysAndKeepsOrderWhileRecording()
    {
        Load();
        InstanceStatic s0 = Find<InstanceStatic>("Spawner0");
        s0.InstanciarNoCanvas();
        s0.InstanciarNoCanvas();
        Transform root = GameObject.Find("RootObjs").transform;
        ObjectController a = root.GetChild(0).GetComponent<ObjectController>();
        // (120,-20) is far from the bin, so the sticker stays and the count remains 2.
        a.transform.localPosition = new Vector3(120, -20, 0);
        a.DeleteCheck();
        Assert.True(a);
        Assert.Equal(2, s0._count);
        // While recording, Drag leaves the sibling order unchanged.
        AppManager.Manager.isRecording = true;
        a.Drag();
        Assert.Equal(0, a.transform.GetSiblingIndex());
    }

    [Fact]
    public void Job07_SignsOpenWhileSomethingOverlaps()
    {
        Host.Reset();
        // Sprite 0 (black) is expected on a sign with nothing over it, and sprite 1 (white) on a
        // sign something overlaps.
        Sprite[] s = new[] { Color.black, Color.white }.Select(c => Sprite.Create(Host.Texture(1, 1, c), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
        GameObject[] signs =
        {
            Box("Papelera", null, 100, Vector3.zero, typeof(paperbin)),
            Box("Bin", null, 100, new Vector3(300, 0, 0), typeof(PapeleraMultimedia)),
            Box("Facebook", null, 100, new Vector3(600, 0, 0), typeof(OverlapImageMultimedia)),
        };
        signs[0].GetComponent<paperbin>()._sprites = s;
        signs[1].GetComponent<PapeleraMultimedia>().images = s;
        signs[2].GetComponent<OverlapImageMultimedia>().images = s;
        GameObject icon = Box("Icon", null, 50, Vector3.zero);
        // Icon x runs 40, 340, 640, 940, so it overlaps sign j for j from 0 to 2 and no sign at
        // j=3.
        for (int j = 0; j <= 3; j++)
        {
            icon.transform.localPosition = new Vector3(300 * j + 40, 30, 0);
            // One frame per position lets the signs update.
            Engine.RunFrame();
            for (int i = 0; i < 3; i++)
            {
                Assert.Same(s[i == j ? 1 : 0], signs[i].GetComponent<Image>().sprite);
            }
        }
    }

    [Fact]
    public void Job08_ColourButtonsSetBrushAndMoveOrHideMarker()
    {
        Load();
        CPKPicture cpk = Find<CPKPicture>("ColouringPicture");
        Image brush = Find<Image>("Brush");
        Find<ColorManagement>("Color2").SetColor();
        Assert.Equal(Color.blue, cpk.brushColor);
        Assert.Same(GameObject.Find("Color2").transform.GetChild(0), brush.transform.parent);
        // The eraser paints white and hides the marker; choosing Color1 shows the marker again,
        // under that button's slot.
        Find<ColorManagement>("Eraser").SetColor();
        Assert.Equal(Color.white, cpk.brushColor);
        Assert.False(brush.enabled);
        Find<ColorManagement>("Color1").SetColor();
        Assert.True(brush.enabled);
        Assert.Same(GameObject.Find("Color1").transform.GetChild(0), brush.transform.parent);
    }
}
