/*
 * Checks the artist profile and settings screens from start to finish. Each case resets the host
 * and builds the objects and scripts it needs through Host helpers. It seeds Artistas rows with
 * DBConnection, runs frames, then asserts on widgets, PlayerPrefs keys, photo files in persistent
 * storage and the session held by Artista. Add and Ids open the database before each insert or
 * select and close it afterwards, the order every DBConnection use here follows.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ArtistTests
{
    /// <summary>
    /// One column order serves both the inserts and PerfilArtista.attributes, so every row and the
    /// profile read the cells alike; Add writes the name twice, as Nombre and NombreImagen, and the
    /// photo path as RutaImagen.
    /// </summary>
    static readonly string[] Cols = { "Nombre", "Musica", "Navegacion", "NombreImagen", "RutaImagen" };

    /// <summary>
    /// Both buttons start with the state given by `shown`, so a case can tell whether ConfigGlobal
    /// changed them from stored or default prefs rather than leaving them as created.
    /// </summary>
    static ConfigGlobal Settings(bool shown)
    {
        return Host.Script<ConfigGlobal>("Config", c =>
        {
            c.buttonFb = Host.Obj("Facebook");
            c.buttonFb.SetActive(shown);
            c.buttonInfo = Host.Obj("Info");
            c.buttonInfo.SetActive(shown);
            c.sliderFB = Host.Obj("FB").AddComponent<Slider>();
            c.sliderInfo = Host.Obj("InfoSlider").AddComponent<Slider>();
            c.sliderVideo = Host.Obj("Video").AddComponent<Slider>();
        });
    }

    static DBConnection Db()
    {
        // Uses the same file name that DatabaseTests expects to find copied into persistent
        // storage on open.
        return Host.Script<DBConnection>("DB", d => d.database = "Artistas.db");
    }

    // Stores an artist with a 2x2 PNG photo of one colour in persistent storage; returns the photo's path.
    static string Add(DBConnection db, string name, string music, string nav, Color color)
    {
        // For "Ana" the photo is persistentDataPath/Ana.png; the delete cases check that exact
        // file.
        string path = Path.Combine(Application.persistentDataPath, name + ".png");
        File.WriteAllBytes(path, Host.Texture(2, 2, color).EncodeToPNG());
        db.OpenDB();
        // No ID is passed, so rows added to an empty table get IDs 1, 2, 3 in the order of the
        // calls, which later asserts rely on.
        db.InsertInto("Artistas", Cols, new[] { name, music, nav, name, path });
        db.CloseDB();
        return path;
    }

    static string Ids(DBConnection db)
    {
        db.OpenDB();
        // SingleSelect yields one ArrayList per row; the first cell of each is the ID, so two rows
        // with IDs 1 and 3 give "1,3".
        string ids = string.Join(",", db.SingleSelect("Artistas", "ID").Cast<ArrayList>().Select(r => r[0]));
        db.CloseDB();
        return ids;
    }

    static PerfilArtista Profile()
    {
        // The database and picker exist before the PerfilArtista, and every field is set in its
        // setup callback. The music slider is created together with a SliderController, not added
        // afterwards.
        DBConnection db = Db();
        CameraImagePicker picker = Host.Script<CameraImagePicker>("Picker");
        return Host.Script<PerfilArtista>("Perfil", p =>
        {
            p.database = db;
            p.table = "Artistas";
            p.attributes = Cols;
            p.cameraPicker = picker;
            p.inputName = Host.Obj("Name").AddComponent<InputField>();
            p.planeImage = Host.Obj("Photo").AddComponent<Image>();
            p.sliderMusic = Host.Obj("Music", null, typeof(Slider), typeof(SliderController)).GetComponent<Slider>();
            p.sliderNav = Host.Obj("Nav").AddComponent<Slider>();
            p.panelBorrar = Host.Obj("Borrar");
        });
    }

    static Color Pixel(Image image)
    {
        // Each photo has a single colour, so its first pixel is enough to tell which artist's
        // picture is shown.
        return image.sprite.texture.GetPixels()[0];
    }

    [Fact]
    public void Job09_FirstRunDefaultsShowTheButtonsAndSaveStoresTheSliders()
    {
        Host.Reset();
        // With no prefs stored, both buttons are created hidden, and one frame must show them
        // both. ConfigVideo must read 0 rather than the -1 fallback.
        ConfigGlobal config = Settings(false);
        Host.Frames(1);
        Assert.True(config.buttonFb.activeSelf);
        Assert.True(config.buttonInfo.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ConfigVideo", -1));
        config.sliderFB.value = 0;
        config.sliderInfo.value = 1;
        config.sliderVideo.value = 1;
        config.SaveConfig();
        string[] keys = { "ConfigFb", "ConfigInfo", "ConfigVideo", "InitVideo" };
        // SaveConfig stores the slider values 0, 1, 1 under the first three keys and sets
        // InitVideo to 1; the -1 fallback would reveal a key that was never written.
        Assert.Equal(new[] { 0, 1, 1, 1 }, keys.Select(k => PlayerPrefs.GetInt(k, -1)));
    }

    [Fact]
    public void Settings_StoredChoicesAreKeptAndDecideTheButtonsVideoOffLeavesInitVideo()
    {
        Host.Reset();
        PlayerPrefs.SetInt("ConfigFb", 0);
        PlayerPrefs.SetInt("ConfigInfo", 1);
        PlayerPrefs.SetInt("ConfigVideo", 1);
        PlayerPrefs.SetInt("InitVideo", 0);
        // The stored ConfigFb 0 and ConfigInfo 1 must hide Facebook and show Info, although both
        // buttons were created shown.
        ConfigGlobal config = Settings(true);
        Host.Frames(1);
        Assert.False(config.buttonFb.activeSelf);
        Assert.True(config.buttonInfo.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ConfigVideo"));
        // The video slider still reads 0 here, so saving writes ConfigVideo 0, and InitVideo keeps
        // its stored 0.
        config.SaveConfig();
        Assert.Equal(0, PlayerPrefs.GetInt("ConfigVideo"));
        Assert.Equal(0, PlayerPrefs.GetInt("InitVideo"));
    }

    [Fact]
    public void Job10_ProfileShowsTheSessionArtistAndDeleteMakesTheFirstLeftTheSession()
    {
        Host.Reset();
        Artista artist = Host.Managers();
        DBConnection db = Db();
        string anaPath = Add(db, "Ana", "1", "0", Color.red);
        string beaPath = Add(db, "Bea", "0", "1", Color.green);
        Texture2D photo = Host.Texture(2, 2, Color.red);
        // The session is Ana with ID 1, music on and navigation off; the profile must show true as
        // slider value 1 and false as 0.
        artist.SetSession(1, "Ana", true, false, "Ana", photo, anaPath);
        PerfilArtista profile = Profile();
        Assert.Equal("Ana", profile.inputName.text);
        Assert.Same(photo, profile.planeImage.sprite.texture);
        Assert.Equal(new[] { 1f, 0f }, new[] { profile.sliderMusic.value, profile.sliderNav.value });

        // The delete panel is opened first so the case can check that deleting closes it.
        profile.panelBorrar.SetActive(true);
        profile.CallDeleteArtist();
        // Three frames let the deletion and the reload of the profile complete.
        Host.Frames(3);
        Assert.Empty(Engine.Exceptions);
        // Only row 2 is left, Ana's photo file is gone and Bea's kept. The session moves to Bea,
        // the first row still present, with her path and her music off and navigation on.
        Assert.Equal("2", Ids(db));
        Assert.False(File.Exists(anaPath));
        Assert.True(File.Exists(beaPath));
        Assert.Equal(2, artist.idSession);
        Assert.Equal(beaPath, artist.pathImageSession);
        Assert.Equal(new[] { false, true }, new[] { artist.musicSession, artist.navSession });
        Assert.Equal("Bea", profile.inputName.text);
        Assert.Equal(Color.green, Pixel(profile.planeImage));
        Assert.Equal(new[] { 0f, 1f }, new[] { profile.sliderMusic.value, profile.sliderNav.value });
        Assert.False(profile.panelBorrar.activeSelf);
    }

    [Fact]
    public void Delete_SkipsTheDefaultSessionThenTakesTheIDSessionRowElseTheLast()
    {
        Host.Reset();
        Artista artist = Host.Managers();
        DBConnection db = Db();
        foreach (string name in new[] { "Ana", "Bea", "Cid", "Dan" })
        {
            Add(db, name, "1", "0", Color.red);
        }
        // No session was set, so the session is the one Host.Managers left. The first delete must
        // remove no row, and the session name then reads Ana.
        PerfilArtista profile = Profile();
        profile.CallDeleteArtist();
        Host.Frames(3);
        Assert.Equal("1,2,3,4", Ids(db));
        Assert.Equal("Ana", artist.nameSession);

        // With IDSession gone from PlayerPrefs, the delete takes the last row, ID 4.
        PlayerPrefs.DeleteKey("IDSession");
        profile.CallDeleteArtist();
        Host.Frames(3);
        Assert.Equal("1,2,3", Ids(db));

        // IDSession 2 makes row 2 the one deleted, leaving "1,3".
        PlayerPrefs.SetInt("IDSession", 2);
        profile.CallDeleteArtist();
        Host.Frames(3);
        Assert.Equal("1,3", Ids(db));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Delete_OfTheLastArtistStoresTheDefaultArtistAgain()
    {
        Host.Reset();
        Artista artist = Host.Managers();
        DBConnection db = Db();
        string anaPath = Add(db, "Ana", "0", "1", Color.red);
        artist.SetSession(1, "Ana", false, true, "Ana", Host.Texture(2, 2, Color.red), anaPath);
        PerfilArtista profile = Profile();
        // Ana is the only row, so her delete must leave the table holding a default artist.
        profile.CallDeleteArtist();
        Host.Frames(3);
        Assert.Empty(Engine.Exceptions);
        Assert.False(File.Exists(anaPath));
        db.OpenDB();
        // Selecting "ID, " plus the five columns gives six cells per row.
        ArrayList row = (ArrayList)db.SingleSelect("Artistas", "ID, " + string.Join(", ", Cols))[0];
        db.CloseDB();
        string png = Path.Combine(Application.persistentDataPath, "default.png");
        // The ID comes back as a long. The default row is named "Artista", has music "1",
        // navigation "0" and image name "default1", and its photo is at
        // persistentDataPath/default.png.
        Assert.Equal(new object[] { 2L, "Artista", "1", "0", "default1", png }, row.ToArray());
        Texture2D saved = new Texture2D(1, 1);
        saved.LoadImage(File.ReadAllBytes(png));
        // The default photo written to disk is blue, and the profile shows the same blue.
        Assert.Equal(Color.blue, saved.GetPixels()[0]);
        Assert.Equal(2, artist.idSession);
        Assert.Equal(2, PlayerPrefs.GetInt("IDSession"));
        Assert.Equal(png, artist.pathImageSession);
        Assert.Equal("Artista", profile.inputName.text);
        Assert.Equal(Color.blue, Pixel(profile.planeImage));
        Assert.Equal(new[] { 1f, 0f }, new[] { profile.sliderMusic.value, profile.sliderNav.value });
    }

    [Fact]
    public void Job11_OneRowPerArtistAndAClickMakesItTheSessionAndGoesBack()
    {
        Host.Reset();
        Artista artist = Host.Managers();
        DBConnection db = Db();
        Add(db, "Ana", "1", "0", Color.red);
        string beaPath = Add(db, "Bea", "0", "1", Color.green);
        PerfilArtista profile = null;
        // The profile is built only when the PerfilArtista scene loads, so `profile` stays null
        // until a row is picked.
        Engine.RegisterScene("PerfilArtista", () => profile = Profile());
        Engine.SetActiveScene("TodosArtistas");
        GameObject prefabs = Host.Obj("Prefabs");
        // The template row sits under an inactive parent, so its own FilaArtista stays inactive
        // and only copies in the panel count as rows.
        prefabs.SetActive(false);
        GameObject prefab = Host.Obj("Fila", prefabs.transform);
        FilaArtista fila = prefab.AddComponent<FilaArtista>();
        fila.nameText = Host.Obj("Name", prefab.transform).AddComponent<Text>();
        fila.imageArtist = Host.Obj("Photo", prefab.transform).AddComponent<Image>();
        GameObject panel = Host.Obj("Panel");
        TodosArtistas all = Host.Script<TodosArtistas>("Todos", t =>
        {
            t.database = db;
            t.table = "Artistas";
            // The list gets ID in front of the five columns, so each row's ID is its first cell.
            t.attributes = new[] { "ID" }.Concat(Cols).ToArray();
            t.cameraPicker = Host.Script<CameraImagePicker>("Picker");
            t.prefabArtist = prefab;
            t.panelContainer = panel;
            t.buttonBack = Host.Script<ButtonPressed>("Back", b => b.nameSceneArtista = "PerfilArtista");
        });
        // After two frames the panel holds one child per stored artist, in ID order, each with its
        // name and photo colour.
        Host.Frames(2);
        Assert.Equal(2, panel.transform.childCount);
        FilaArtista[] rows = all.rowsArtists.ToArray();
        Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.id));
        Assert.Equal(new[] { "Ana", "Bea" }, rows.Select(r => r.nameText.text));
        Assert.Equal(new[] { Color.red, Color.green }, rows.Select(r => Pixel(r.imageArtist)));

        // Picking Bea's row makes ID 2 the session and loads PerfilArtista, which must then show
        // Bea's name, photo and sliders.
        rows[1].PickArtist();
        Host.Frames(2);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal("PerfilArtista", SceneManager.GetActiveScene().name);
        Assert.Equal(2, artist.idSession);
        Assert.Equal(beaPath, artist.pathImageSession);
        Assert.Equal("Bea", profile.inputName.text);
        Assert.Equal(Color.green, Pixel(profile.planeImage));
        Assert.Equal(new[] { 0f, 1f }, new[] { profile.sliderMusic.value, profile.sliderNav.value });
    }
}
