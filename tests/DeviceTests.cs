/*
 * Covers the scripts that deal with the device. These include a story page's animation and
 * narration timing, camera and gallery pictures becoming the Versionar4 background, and
 * CameraImagePicker's saving, loading and deleting. It also checks sharing of a sprite's exact
 * pixels, the two-finger pinch and turn values, and TouchScript example scripts for circles, board
 * and touch proxies. Many cases run frames of 0.25 s so elapsed time can be counted. Touches are
 * set with Input.SetTouches before the frame or Calculate call that reads them.
 */
using System.IO;
using TouchScript;
using TouchScript.Examples.Checkers;
using TouchScript.Examples.Colors;
using TouchScript.Examples.Cube;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DeviceTests
{
    static Texture2D Pattern(int w, int h)
    {
        Texture2D t = new Texture2D(w, h);
        Color32[] p = new Color32[w * h];
        for (int i = 0; i < p.Length; i++)
        {
            // Each pixel gets its own colour from its index. Up to 16 pixels, i * 15 stays at or
            // below 240, so no byte wraps and any mix-up of pixels or rows shows.
            p[i] = new Color32((byte)(i * 15), (byte)(255 - i * 15), (byte)(i * 7), 255);
        }
        t.SetPixels32(p);
        t.Apply();
        return t;
    }

    static Touch T(int id, float x, float y, float dx, float dy, TouchPhase phase)
    {
        return new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = phase };
    }

    static PaginaCuento Page()
    {
        Host.Reset();
        return Host.Script<PaginaCuento>("Page", p =>
        {
            // Gives the page ID 3, which OnFinishAnim must report. The clip lasts 2 s and calls
            // SetFinishAnimTrue at 1 s. Each sound has 1000 samples at 1000 Hz, so it lasts 1 s.
            p.idPage = 3;
            Animator a = p.gameObject.AddComponent<Animator>();
            a.clipLength = 2f;
            a.events.Add(new AnimationEvent { functionName = "SetFinishAnimTrue", time = 1f });
            p.sounds = new AudioSource[2];
            for (int i = 0; i < 2; i++)
            {
                p.sounds[i] = p.gameObject.AddComponent<AudioSource>();
                p.sounds[i].clip = AudioClip.Create("n" + i, 1000, 1, 1000, false);
            }
        });
    }

    static Versionar4CameraGallery Gallery()
    {
        foreach (string scene in new[] { "V4", "V4Nav" })
        {
            Engine.RegisterScene(scene, () =>
            {
                Image bg = Host.Obj("Background").AddComponent<Image>();
                Host.Script<Versionar4>("V4", v => v.background = bg);
            });
        }
        Engine.SetActiveScene("Taller");
        return Host.Script<Versionar4CameraGallery>("Gallery", g =>
        {
            g.cameraPicker = g.gameObject.AddComponent<CameraImagePicker>();
            g.nameScene = "V4";
            g.nameScene_NavEst = "V4Nav";
        });
    }

    static Color32[] Background()
    {
        return GameObject.Find("Background").GetComponent<Image>().sprite.texture.GetPixels32();
    }

    [Fact]
    public void Job14_PageAnimationPausesAndFinishesNarrationPlaysInTurnMuted()
    {
        PaginaCuento page = Page();
        int finished = -1;
        page.OnFinishAnim += id => finished = id;
        // Four 0.25 s frames play 1 s of the 2 s clip, which reads as 0.5. The time holds while
        // the page is stopped.
        Host.Frames(4, 0.25f);
        Assert.Equal(0.5f, page.GetTimeAnim(), 3);
        page.StopAnimation();
        Host.Frames(4, 0.25f);
        Assert.Equal(0.5f, page.GetTimeAnim(), 3);
        page.PlayAnimation();
        // Another 1.5 s passes the clip's end, so the finish event has fired with page ID 3 and
        // the time reads 1.
        Host.Frames(6, 0.25f);
        Assert.Equal(3, finished);
        Assert.Equal(1f, page.GetTimeAnim());

        page.CallPlayAudio();
        page.MuteAudioPage(true);
        // At 0.75 s the first sound plays muted. At 1 s the second sound has taken over and is
        // muted as well.
        Host.Frames(3, 0.25f);
        Assert.True(page.sounds[0].isPlaying && page.sounds[0].mute && !page.sounds[1].isPlaying);
        Host.Frames(1, 0.25f);
        Assert.True(!page.sounds[0].isPlaying && page.sounds[1].isPlaying && page.sounds[1].mute);
    }

    [Fact]
    public void NarrationResumedAfterPauseWaitsOnlyTheRemainder()
    {
        PaginaCuento page = Page();
        page.CallPlayAudio();
        Host.Frames(2, 0.25f);
        page.CallPauseAudio();
        // After 0.5 s of play the narration pauses for 1 s, during which no sound plays. After
        // resuming, the first sound needs only its remaining 0.5 s before the second starts.
        Host.Frames(4, 0.25f);
        Assert.False(page.sounds[0].isPlaying || page.sounds[1].isPlaying);
        page.CallResumeAudio();
        Host.Frames(1, 0.25f);
        Assert.True(page.sounds[0].isPlaying && !page.sounds[1].isPlaying);
        Host.Frames(1, 0.25f);
        Assert.True(!page.sounds[0].isPlaying && page.sounds[1].isPlaying);

        page = Page();
        page.CallPlayAudio();
        Host.Frames(2, 0.25f);
        // A pause of only 0.25 s must not end the first sound early.
        page.CallPauseAudio();
        Host.Frames(1, 0.25f);
        page.CallResumeAudio();
        Host.Frames(1, 0.25f);
        Assert.True(page.sounds[0].isPlaying && !page.sounds[1].isPlaying);
    }

    [Fact]
    public void Job15_CameraShotBecomesTheVersionar4Background()
    {
        string dir = Host.Reset();
        Host.Managers();
        Versionar4CameraGallery g = Gallery();
        // The next camera shot is a PNG of the 3x2 pattern. Loading it must switch to the V4 scene
        // with that picture as the background.
        AndroidCamera.NextCameraShot = Path.Combine(dir, "shot.png");
        File.WriteAllBytes(AndroidCamera.NextCameraShot, Pattern(3, 2).EncodeToPNG());
        g.LoadImageFromCamera();
        Host.Frames(2);
        Assert.Equal("V4", SceneManager.GetActiveScene().name);
        Assert.Equal(Pattern(3, 2).GetPixels32(), Background());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FailedPicksChangeNothingGalleryPickLoadsNavScene()
    {
        Host.Reset();
        Host.Managers().navSession = true;
        Versionar4CameraGallery g = Gallery();
        Texture2D old = Host.Texture(1, 1, Color.red);
        g.cameraPicker.textureCameraGallery = old;
        // With no camera shot and nothing in the gallery, both picks must leave imgChanged false,
        // the old texture and the Taller scene unchanged.
        AndroidCamera.NextCameraShot = null;
        g.LoadImageFromCamera();
        g.LoadImageFromGallery();
        Host.Frames(1);
        Assert.False(g.cameraPicker.imgChanged);
        Assert.Same(old, g.cameraPicker.textureCameraGallery);
        Assert.Equal("Taller", SceneManager.GetActiveScene().name);

        // After a picture is saved to the gallery, picking it loads V4Nav, because navSession was
        // set to true.
        g.cameraPicker.SaveToGallery(Pattern(2, 2), "p");
        g.LoadImageFromGallery();
        Host.Frames(2);
        Assert.Equal("V4Nav", SceneManager.GetActiveScene().name);
        Assert.Equal(Pattern(2, 2).GetPixels32(), Background());
    }

    [Fact]
    public void Job17_ImagesSavedLoadedDeletedAndPicked()
    {
        string dir = Host.Reset();
        CameraImagePicker p = Host.Script<CameraImagePicker>("Picker");
        Texture2D t = Pattern(3, 2);
        // Each coroutine runs to completion within one frame. SaveImage writes j.jpg into the
        // directory Host.Reset returned.
        p.StartCoroutine(p.SaveImage(t, "j"));
        Host.Frames(1);
        Assert.Equal(3, p.LoadImageToSprite(Path.Combine(dir, "j.jpg")).texture.width);
        p.StartCoroutine(p.SaveImageNewDirectoryPNG(t, "a", "album"));
        Host.Frames(1);
        string file = Path.Combine(dir, "album", "a.png");
        Assert.Equal(file, p.imageStoragePath);
        // No frame runs before the assert, so the load must already have filled textureStorage.
        p.StartCoroutine(p.LoadImage(file));
        Assert.Equal(t.GetPixels32(), p.textureStorage.GetPixels32());
        p.StartCoroutine(p.DeleteImage(file));
        Host.Frames(1);
        Assert.False(File.Exists(file));

        // A gallery save returns its path under external/Pictures. That file then serves as the
        // next camera shot, which must set imgChanged and the camera texture.
        string gallery = p.SaveToGallery(t, "g");
        Assert.Contains("external/Pictures/g", gallery);
        Assert.True(File.Exists(p.SaveScreenshot("s")));
        AndroidCamera.NextCameraShot = gallery;
        p.GetImageFromCamera();
        Assert.True(p.imgChanged);
        Assert.Equal(t.GetPixels32(), p.textureCameraGallery.GetPixels32());
    }

    [Fact]
    public void LoadingAMissingFileKeepsTheTexture()
    {
        string dir = Host.Reset();
        CameraImagePicker p = Host.Script<CameraImagePicker>("Picker");
        Texture2D old = Host.Texture(1, 1, Color.red);
        p.textureStorage = old;
        string missing = Path.Combine(dir, "none.png");
        p.StartCoroutine(p.LoadImage(missing));
        Host.Frames(1);
        // A missing file keeps the old texture, and LoadImageToSprite returns null.
        Assert.Same(old, p.textureStorage);
        Assert.Null(p.LoadImageToSprite(missing));
    }

    [Fact]
    public void Job18_ShareGetsExactlyTheSpritePixels()
    {
        string dir = Host.Reset();
        Texture2D atlas = Pattern(4, 4);
        Image img = Host.Obj("Img").AddComponent<Image>();
        // The sprite covers the 2x2 block starting at (1, 2) of the 4x4 atlas. outbox/share.png
        // must hold just those four pixels, not the whole atlas.
        img.sprite = Sprite.Create(atlas, new Rect(1, 2, 2, 2), new Vector2(0.5f, 0.5f));
        Host.Script<FacebookController>("Fb").SetImageShare(img);
        Host.Frames(1);
        Texture2D shared = new Texture2D(1, 1);
        shared.LoadImage(File.ReadAllBytes(Path.Combine(dir, "outbox", "share.png")));
        Assert.Equal(2, shared.width);
        Assert.Equal(atlas.GetPixels(1, 2, 2, 2), shared.GetPixels());
    }

    [Fact]
    public void Job19_PinchAndTurnFromTwoMovingTouches()
    {
        Host.Reset();
        // Touches at x 100 and 200 each move 10 px outward. The distance is 100, and it was 80
        // before the move, so the delta is 20.
        Input.SetTouches(T(0, 100, 100, -10, 0, TouchPhase.Moved), T(1, 200, 100, 10, 0, TouchPhase.Moved));
        DetectTouchMovement.Calculate();
        Assert.Equal(100f, DetectTouchMovement.pinchDistance, 3);
        Assert.Equal(20f, DetectTouchMovement.pinchDistanceDelta, 3);
        // Touch 1 moves from (100, 0) to (0, 100) around touch 0 at the origin, a turn of 90°. The
        // expected delta is 90 * π / 2, about 141.4.
        Input.SetTouches(T(0, 0, 0, 0, 0, TouchPhase.Stationary), T(1, 0, 100, -100, 100, TouchPhase.Moved));
        DetectTouchMovement.Calculate();
        Assert.Equal(90f, DetectTouchMovement.turnAngle, 2);
        Assert.Equal(90f * Mathf.PI / 2f, DetectTouchMovement.turnAngleDelta, 2);
    }

    [Fact]
    public void PinchAndTurnAreZeroWithOneTouchOrNoneMoving()
    {
        Host.Reset();
        Touch a = T(0, 100, 100, -10, 10, TouchPhase.Moved), b = T(1, 200, 100, 10, 0, TouchPhase.Moved);
        Input.SetTouches(a, b);
        DetectTouchMovement.Calculate();
        // With one touch, pinchDistance and turnAngleDelta must be 0. With two stationary touches,
        // pinchDistanceDelta and turnAngle must be 0.
        Input.SetTouches(a);
        DetectTouchMovement.Calculate();
        Assert.Equal(0f, Mathf.Abs(DetectTouchMovement.pinchDistance) + Mathf.Abs(DetectTouchMovement.turnAngleDelta));
        a.phase = b.phase = TouchPhase.Stationary;
        Input.SetTouches(a, b);
        DetectTouchMovement.Calculate();
        Assert.Equal(0f, Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) + Mathf.Abs(DetectTouchMovement.turnAngle));
    }

    [Fact]
    public void Job21_CirclesPlacedDraggedCircleMerges()
    {
        Host.Reset();
        Host.MainCamera();
        Transform prefabs = Host.Obj("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject prefab = Host.Obj("Circle", prefabs, typeof(Renderer), typeof(CircleCollider2D), typeof(TransformGesture), typeof(Circle));
        Material shared = new Material(Shader.Find("Sprites/Default"));
        prefab.GetComponent<Renderer>().sharedMaterial = shared;
        prefab.GetComponent<CircleCollider2D>().isTrigger = true;
        // Total 2 must put two circles under Container, each with its own material, different from
        // the prefab's and from each other.
        Colors colors = Host.Script<Colors>("Colors", c => { c.Prefab = prefab.transform; c.Total = 2; });
        Transform box = Host.Obj("Container", colors.transform).transform;
        Host.Frames(1);
        Assert.Equal(2, box.childCount);
        Transform a = box.GetChild(0), b = box.GetChild(1);
        Material ma = a.GetComponent<Renderer>().sharedMaterial, mb = b.GetComponent<Renderer>().sharedMaterial;
        Assert.True(ma != shared && mb != shared && ma != mb);
        Color mixed = Color.Lerp(ma.color, mb.color, 0.5f);
        a.position = new Vector3(-3, 0, 0);
        a.localScale = Vector3.one * 3;
        b.position = new Vector3(3, 0, 0);
        b.localScale = Vector3.one * 4;
        // Screen pixels per world unit: 768 / (2 * 5).
        Input.SetTouches(T(0, 512 - 3 * 76.8f, 384, 0, 0, TouchPhase.Began));
        Host.Frames(1);
        // Circle a moves 3 units right, from -3 to 0, so it overlaps b.
        Input.SetTouches(T(0, 512, 384, 3 * 76.8f, 0, TouchPhase.Moved));
        Host.Frames(1);
        Input.SetTouches(T(0, 512, 384, 0, 0, TouchPhase.Stationary));
        Host.Frames(2);
        Assert.Equal(1, box.childCount);
        Transform merged = box.GetChild(0);
        // The two circles of scale 3 and 4 merge into one of scale 5, which is √(3² + 4²). Its
        // colour is the halfway mix of the two.
        Assert.Equal(5f, merged.localScale.x, 3);
        Assert.Equal(mixed, merged.GetComponent<Renderer>().sharedMaterial.color);
    }

    [Fact]
    public void BoardTurnsByGestureRedirectedTouchesHidden()
    {
        Host.Reset();
        Host.MainCamera();
        GameObject board = Host.Obj("Board", null, typeof(PinnedTransformGesture), typeof(Board));
        // Relative to the screen centre (512, 384), the touch moves from right to top and then
        // from top to left. Each move is a 90° turn, so the board ends at 180°.
        Input.SetTouches(T(0, 512, 484, -100, 100, TouchPhase.Moved));
        Host.Frames(1);
        Input.SetTouches(T(0, 412, 384, -100, -100, TouchPhase.Moved));
        Host.Frames(1);
        Assert.Equal(180f, board.transform.localRotation.eulerAngles.z, 1);

        RectTransform canvas = (RectTransform)Host.Obj("Canvas", null, typeof(RectTransform)).transform;
        CustomTouchProxy shown = Host.Script<CustomTouchProxy>("P1");
        CustomTouchProxy hidden = Host.Script<CustomTouchProxy>("P2");
        // A proxy without a redirect target is shown at the touch position (5, 6). One whose
        // TouchPoint carries a RedirectInput is hidden.
        shown.Init(canvas, new TouchPoint(1, new Vector2(5, 6), null));
        hidden.Init(canvas, new TouchPoint(2, new Vector2(5, 6), Host.Script<RedirectInput>("R")));
        Assert.True(shown.gameObject.activeSelf);
        Assert.Equal(new Vector3(5, 6, 0), shown.transform.position);
        Assert.False(hidden.gameObject.activeSelf);
    }
}
