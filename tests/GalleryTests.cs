/*
 * Tests the gallery and viewer scenes end to end. Captures writes an artist's capture files and a
 * Multimedia.xml record into a fresh persistent folder. Gallery builds the gallery objects the way
 * a scene file would. Each test then runs frames, drives pointer and drag calls, and checks scene
 * changes, AppManager fields, sprites and files on disk. The static dir is shared between setup
 * and assertions, so Captures must run before Gallery or any path check.
 */
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GalleryTests
{
    /// <summary>
    /// Persistent folder of the current test, set by Captures; assertions build capture and XML
    /// paths from it.
    /// </summary>
    static string dir;

    // Artist 7 "Ana" with captures 1.. ("Scene Type"), files and XML.
    static void Captures(params string[] specs)
    {
        // Reset must come first: it gives each test a new empty folder, so captures from earlier
        // tests cannot appear in this gallery.
        dir = Host.Reset();
        Host.Managers();
        // Session id 7 matches the user record written below; a second user, id 3, is written
        // beside it with no captures.
        Artista.Manager.idSession = 7;
        Artista.Manager.nameSession = "Ana";
        Engine.SetActiveScene("Galeria");
        // These are the scenes a tap or button can open; their builders are empty, so the loaded
        // scene has no objects and only its name is checked.
        foreach (string s in new[] { "Ver", "VideoCuento", "Versionar1", "Versionar2" })
        {
            Engine.RegisterScene(s, () => { });
        }
        string xml = "";
        for (int i = 0; i < specs.Length; i++)
        {
            // Each spec is "SceneName CaptureType": "Versionar2 Camara" gives st[0] "Versionar2"
            // and st[1] "Camara". A spec without a space makes st[1] throw.
            string[] st = specs[i].Split(' ');
            string p = dir + "/cap" + (i + 1);
            // The full image is 8x6 red and the mini is 4x3 green, so a sprite's first pixel shows
            // which file it came from.
            File.WriteAllBytes(p + ".png", Host.Texture(8, 6, Color.red).EncodeToPNG());
            File.WriteAllBytes(p + "m.png", Host.Texture(4, 3, Color.green).EncodeToPNG());
            // Placeholder audio, painted object, texture and background files. With the two PNGs,
            // each capture owns six capN* files, which the delete test counts.
            foreach (string f in new[] { ".wav", "o.png", "t.png", "b.png" })
            {
                File.WriteAllText(p + f, "x");
            }
            // Every path in the record is absolute and built from dir, for example dir/cap1.png,
            // so the code under test reads exactly these files.
            xml += string.Format("<idCaptura id=\"{0}\"><escena name=\"{1}\" tipoCapture=\"{2}\"><pathCaptura>{3}.png</pathCaptura>"
                + "<pathCapturaMini>{3}m.png</pathCapturaMini><pathAudio>{3}.wav</pathAudio><object><pathPrefabPainted>{3}o.png</pathPrefabPainted>"
                + "</object><pathTexture>{3}t.png</pathTexture><pathBackground>{3}b.png</pathBackground></escena></idCaptura>", i + 1, st[0], st[1], p);
        }
        // numCapturas equals the spec count, for example 2 for two specs; the delete test expects
        // it to drop to 1.
        File.WriteAllText(dir + "/Multimedia.xml", "<usuarios><user id=\"3\"/><user id=\"7\"><numCapturas>"
            + specs.Length + "</numCapturas>" + xml + "</user></usuarios>");
    }

    /// <summary>
    /// Builds a parent with count Image children, so the enabled flags read back through
    /// GetComponentsInChildren&lt;Image&gt; show which icon is lit.
    /// </summary>
    static GameObject Icons(string name, Transform parent, int count)
    {
        GameObject root = Host.Obj(name, parent);
        for (int i = 0; i < count; i++)
        {
            Host.Obj("Icon" + i, root.transform).AddComponent<Image>();
        }
        return root;
    }

    // The gallery scene: pages under the controller, prefabs under an inactive parent.
    static PaginasMultiController Gallery()
    {
        // One picker is shared by the element template and the controller.
        CameraImagePicker picker = Host.Obj("Picker").AddComponent<CameraImagePicker>();
        GameObject prefabs = Host.Obj("Prefabs");
        // The prefab parent is inactive, so the template page and element stay asleep while copies
        // made from them run.
        prefabs.SetActive(false);
        GameObject page = Host.Obj("Page", prefabs.transform);
        page.AddComponent<PaginaMultimedia>();
        ElementoMultimedia e = Host.Obj("Elem", prefabs.transform, typeof(BoxCollider2D)).AddComponent<ElementoMultimedia>();
        e.rootCamVid = Icons("CamVid", e.transform, 2);
        // Six scene icons; for a Versionar2 capture the first test expects only index 3 lit.
        e.rootScene = Icons("Scene", e.transform, 6);
        e.cartel = Host.Obj("Cartel", e.transform);
        // The label starts as "By ", and the tests expect the artist name appended, giving "By
        // Ana".
        Host.Obj("Text", e.cartel.transform).AddComponent<Text>().text = "By ";
        e.imageCapture = Host.Obj("Capture", e.transform).AddComponent<Image>();
        e.cameraPicker = picker;
        e.sceneName = "Ver";
        e.sceneNameVideoCuento = "VideoCuento";
        // Bin and Facebook targets sit at (400,-300) and (-400,-300), the two spots Drop moves the
        // mouse onto.
        Host.Obj("Papelera", null, typeof(BoxCollider2D)).transform.position = new Vector3(400, -300, 0);
        Host.Obj("Facebook", null, typeof(BoxCollider2D)).transform.position = new Vector3(-400, -300, 0);
        // Fields are set before the controller wakes, through Host.Script, as a scene file would
        // set them.
        return Host.Script<PaginasMultiController>("Gallery", c =>
        {
            c.rootPagesMulti = Host.Obj("Pages", c.transform);
            // A first page already exists under Pages before any element is added.
            Host.Obj("Pagina 0", c.rootPagesMulti.transform).AddComponent<PaginaMultimedia>();
            c.prefabPageMulti = page;
            c.prefabElemMulti = e.gameObject;
            c.cameraPicker = picker;
            c.buttonPrevious = Host.Obj("Prev");
            c.buttonNext = Host.Obj("Next");
            c.fileName = "/Multimedia";
            c.audioCont = Host.Obj("Audio").AddComponent<AudioRecordingController>();
            c.fbCont = Host.Obj("Fb").AddComponent<FacebookController>();
        });
    }

    /// <summary>
    /// Runs the drag calls in the order the UI would: begin, move, release, end. The 15 frames then
    /// let a deletion or share finish.
    /// </summary>
    static void Drop(ElementoMultimedia e, bool bin)
    {
        e.BeginDragElement();
        Input.mousePosition = new Vector3(bin ? 912 : 112, 84, 0); // local (+-400, -300)
        e.DragElement();
        e.PointerUpElement();
        e.EndDragElement();
        Host.Frames(15);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void Job12_GalleryShowsTheArtistsCapturesAndATapOpensOne()
    {
        Captures("Versionar2 Camara");
        PaginasMultiController g = Gallery();
        Host.Frames(3);
        // Single() also shows that only the session user's one capture produced an element.
        ElementoMultimedia e = g.elemsMulti.Single();
        // A green first pixel shows the thumbnail comes from the mini file, not the red full
        // image.
        Assert.Equal(Color.green, e.imageCapture.sprite.texture.GetPixels()[0]);
        // For Versionar2 only the fourth scene icon is lit.
        Assert.Equal(new[] { false, false, false, true, false, false }, e.rootScene.GetComponentsInChildren<Image>().Select(i => i.enabled));
        Assert.Equal("By Ana", e.cartel.GetComponentInChildren<Text>().text);
        // A release with no drag counts as a tap and opens the capture.
        e.PointerUpElement();
        AppManager m = AppManager.Manager;
        Assert.Equal("Ver", Scene());
        // Expected values: capture id 1, edit mode on, not from video, scene Versionar2, no video,
        // the full image path, and page 0 to return to.
        Assert.Equal(new object[] { 1, true, false, "Versionar2", false, dir + "/cap1.png", 0 },
            new object[] { m.curIdElem, m.sceneEdit, m.loadFromVideo, m.nameSceneEdit, m.useVideo, m.pathImaElem, m.pageEditReturn });
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DropOnBinDeletesTheCaptureFilesAudioPaintedObjectsAndXmlRecord()
    {
        Captures("Versionar2 Camara", "Cuento Camara");
        PaginasMultiController g = Gallery();
        Host.Frames(4);
        Drop(g.elemsMulti[0], true);
        // Unity's overloaded == reports the destroyed element as null.
        Assert.True(g.elemsMulti[0] == null);
        Assert.Empty(Directory.GetFiles(dir, "cap1*"));
        // The other capture keeps all six of its files.
        Assert.Equal(6, Directory.GetFiles(dir, "cap2*").Length);
        XmlDocument x = new XmlDocument();
        x.Load(dir + "/Multimedia.xml");
        // The count drops to 1, and the remaining record keeps id 2, so ids are not renumbered.
        Assert.Equal("1 2", x.SelectSingleNode("//user[@id='7']/numCapturas").InnerText + " "
            + string.Join(",", x.SelectNodes("//idCaptura/@id").Cast<XmlNode>().Select(n => n.Value)));
    }

    [Fact]
    public void DropOnFacebookSharesTheImageAndTheIconSnapsBack()
    {
        Captures("Versionar2 Camara");
        PaginasMultiController g = Gallery();
        Host.Frames(3);
        ElementoMultimedia e = g.elemsMulti[0];
        Drop(e, false);
        // Sharing copies the mini image byte for byte into outbox/share.png.
        Assert.Equal(File.ReadAllBytes(dir + "/cap1m.png"), File.ReadAllBytes(dir + "/outbox/share.png"));
        // After the share the element snaps back to its slot and the scene stays Galeria; a later
        // tap still opens it.
        Assert.Equal(Vector3.zero, e.transform.localPosition);
        Assert.Equal("Galeria", Scene());
        e.PointerUpElement();
        Assert.Equal("Ver", Scene());
    }

    [Fact]
    public void TenthCaptureOpensASecondPageAndTheGalleryReturnsToTheTappedPage()
    {
        Captures(Enumerable.Repeat("Versionar1 Camara", 10).ToArray());
        PaginasMultiController g = Gallery();
        Host.Frames(15);
        // Nine elements fill the first page, so the tenth capture goes to a second page.
        Assert.Equal(9, g.pagesMulti[0].transform.childCount);
        AssertPage(g, true);
        g.NextPage();
        AssertPage(g, false);
        g.elemsMulti[9].PointerUpElement();
        // Re-registering Galeria rebuilds the gallery into g, so returning from the opened capture
        // can be checked.
        Engine.RegisterScene("Galeria", () => g = Gallery());
        AppManager.Manager.ChangeScene("Galeria");
        Host.Frames(15);
        // The rebuilt gallery opens on the page of the tapped element.
        AssertPage(g, false);
        g.PreviuosPage();
        AssertPage(g, true);
        g.NextPage();
        // its page was hidden and shown again
        Drop(g.elemsMulti[9], true);
        Assert.Empty(Directory.GetFiles(dir, "cap10*"));
    }

    /// <summary>
    /// Checks that only one page is active, that Next shows only on the first page and that
    /// Previous shows only on the second.
    /// </summary>
    static void AssertPage(PaginasMultiController g, bool first)
    {
        Assert.Equal(new[] { first, !first, first, !first },
            new[] { g.pagesMulti[0].gameObject.activeSelf, g.pagesMulti[1].gameObject.activeSelf, g.buttonNext.activeSelf, g.buttonPrevious.activeSelf });
    }

    [Fact]
    public void CaptureWithoutMiniStillLoadsAndAVideoCaptureOpensItsVideoScene()
    {
        Captures("Cuento Video", "Versionar2 Camara");
        // With its mini removed this capture has no thumbnail; its element is still expected, with
        // a null sprite, and the next capture must still load.
        File.Delete(dir + "/cap1m.png");
        PaginasMultiController g = Gallery();
        Host.Frames(4);
        ElementoMultimedia e = g.elemsMulti[0];
        Assert.Null(e.imageCapture.sprite);
        Assert.NotNull(g.elemsMulti[1].imageCapture.sprite);
        Assert.False(e.cartel.activeSelf);
        // The second camera/video icon is lit, marking a video capture.
        Assert.Equal(new[] { false, true }, e.rootCamVid.GetComponentsInChildren<Image>().Select(i => i.enabled));
        e.PointerUpElement();
        AppManager m = AppManager.Manager;
        Assert.Equal("VideoCuento", Scene());
        // A video capture opens outside edit mode, with loadFromVideo and useVideo set and the
        // scene name Cuento.
        Assert.Equal(new object[] { false, true, "Cuento", true }, new object[] { m.sceneEdit, m.loadFromVideo, m.nameSceneEdit, m.useVideo });
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The viewer's fields are set before it wakes, and its placard text starts as "By ".
    /// </summary>
    static GestionMultimediaEditar Viewer()
    {
        return Host.Script<GestionMultimediaEditar>("Viewer", v =>
        {
            v.background = Host.Obj("Bg").AddComponent<Image>();
            v.buttonEdit = Host.Obj("Edit");
            v.placard = Host.Obj("Placard");
            v.textPlacard = v.placard.AddComponent<Text>();
            v.textPlacard.text = "By ";
            v.cameraPicker = Host.Obj("Picker").AddComponent<CameraImagePicker>();
        });
    }

    [Fact]
    public void Job13_ViewersShowTheCaptureAndOpenTheEditScene()
    {
        Captures("Versionar2 Camara");
        AppManager m = AppManager.Manager;
        // These AppManager fields are set before the scene change so the viewer finds them when it
        // loads.
        m.sceneEdit = true;
        m.pathImaElem = dir + "/cap1.png";
        m.nameSceneEdit = "Versionar2";
        GestionMultimediaEditar v = null;
        Engine.RegisterScene("Visor", () => v = Viewer());
        m.ChangeScene("Visor");
        Host.Frames(2);
        // A red first pixel shows the viewer shows the full image, not the mini.
        Assert.Equal(Color.red, v.background.sprite.texture.GetPixels()[0]);
        Assert.True(v.placard.activeSelf && v.buttonEdit.activeSelf);
        Assert.Equal("By Ana", v.textPlacard.text);
        // With edit mode off, the next load of the viewer is expected to hide both the placard and
        // the edit button.
        m.sceneEdit = false;
        m.ChangeScene("Visor");
        Host.Frames(1);
        Assert.False(v.placard.activeSelf || v.buttonEdit.activeSelf);
        v.LoadSceneEdit();
        Assert.Equal("Versionar2", Scene());
        Assert.True(m.loadFromEdit);
        // Cleared so the next check proves that VideoEditController sets it again.
        m.loadFromEdit = false;
        VideoEditController video = Host.Script<VideoEditController>("Video", c =>
        {
            c.textPlacard = Host.Obj("Text").AddComponent<Text>();
            // The video controller opens its own nameSceneEdit, Versionar1, not the Versionar2
            // held in AppManager.
            c.nameSceneEdit = "Versionar1";
        });
        Host.Frames(1);
        // This placard gets the bare artist name, with no "By " prefix.
        Assert.Equal("Ana", video.textPlacard.text);
        video.LoadSceneEdit();
        Assert.Equal("Versionar1", Scene());
        Assert.True(m.loadFromEdit);
    }

    [Fact]
    public void Job16_SceneButtonsLoadTheNamedSceneAndVersionarClearsLoadFromEdit()
    {
        // No captures: the call only sets up the folder, managers, session and scene
        // registrations.
        Captures();
        Engine.RegisterScene("Versionar1", () => Host.Script<VersionarManager>("Versionar"));
        // Set true so the test can see it cleared once Versionar1 loads.
        AppManager.Manager.loadFromEdit = true;
        Host.Script<ToolBarFeatures>("Toolbar").SceneChangue("Versionar1");
        Host.Frames(1);
        Assert.Equal("Versionar1", Scene());
        Assert.False(AppManager.Manager.loadFromEdit);
        GameObject.Find("Versionar").GetComponent<VersionarManager>().SceneChangue("Ver");
        Assert.Equal("Ver", Scene());
    }
}
