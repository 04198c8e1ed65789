/*
 * Drives the colouring scene from ColouringScene.Build with clicks and drags at screen points
 * mapped from world positions. It then reads pixels back from the picture's layers and from the
 * cube's texture. Outline draws a line picture whose areas and lines fall on known pixels. Each
 * case goes through Open, which resets the host, builds the scene and runs one frame before any
 * input. Fills need several frames after the click because they finish with a fade between the two
 * fill layers.
 */
using UnityEngine;
using Xunit;

public class ColouringTests
{
    static readonly Color32 Red = new Color32(255, 0, 0, 255);
    static readonly Color32 White = new Color32(255, 255, 255, 255);
    static readonly Color32 Black = new Color32(0, 0, 0, 255);

    // Transparent, with a black square outline from 8 to size-9 split by a vertical line at w/2.
    static Texture2D Outline(int w, int h)
    {
        Texture2D t = Host.Texture(w, h, Color.clear);
        Color32[] p = t.GetPixels32();
        for (int y = 8; y < h - 8; y++)
        {
            for (int x = 8; x < w - 8; x++)
            {
                if (x == 8 || x == w - 9 || x == w / 2 || y == 8 || y == h - 9)
                {
                    p[y * w + x] = Black;
                }
            }
        }
        t.SetPixels32(p);
        t.Apply();
        return t;
    }

    static CApplication Open(params Texture2D[] pictures)
    {
        Host.Reset();
        CApplication app = ColouringScene.Build(pictures);
        Engine.RunFrame();
        return app;
    }

    static Vector3 At(float x, float y)
    {
        return ColouringScene.ScreenPoint(new Vector3(x, y, 0));
    }

    // The screen point of a pixel's centre on a 64-wide picture.
    static Vector3 Px(int x, int y, int h = 64)
    {
        // Each pixel is 9/64 world units wide. Px(12, 20) gives x = -4 + 12.5 * 0.140625 ≈ -2.242
        // and y = -4.5 + 20.5 * 0.140625 ≈ -1.617 for a 64-high picture.
        return At(-4 + (x + 0.5f) * 9 / 64f, -4.5f * h / 64f + (y + 0.5f) * 9 / 64f);
    }

    static Color32 Pixel(CApplication app, string layer, int x, int y)
    {
        Texture2D t = app.picture.transform.Find(layer).GetComponent<Renderer>().material.mainTexture as Texture2D;
        // GetPixels32 lists rows from the bottom up, so index y * width + x reads pixel (x, y)
        // with y = 0 at the bottom.
        return t.GetPixels32()[y * t.width + x];
    }

    [Fact]
    public void Job01_DrawingPaintsARoundStrokeInTheChosenColourAndSize()
    {
        CApplication app = Open(Outline(64, 64));
        // These three clicks at fixed screen spots must leave a green brush of size 8 in DRAW
        // mode, as the asserts below check.
        ColouringScene.Click(At(-4f + 1.1f, -5.1f));
        ColouringScene.Click(At(6.3f, 2.8f));
        ColouringScene.Click(At(6.3f, -2.6f));
        Assert.Equal(Color.green, app.picture.brushColor);
        Assert.Equal(8, app.picture.brushSize);
        Assert.Equal(CPKPicture.CPKColouringType.DRAW, app.picture.type);
        // A 10-step drag along row 20 from x 12 to 50.
        ColouringScene.Drag(Px(12, 20), Px(50, 20), 10);
        Color32 green = new Color32(0, 255, 0, 255);
        // A round size-8 stroke on row 20 covers rows 16 to 23 but not 24. Past the start it
        // reaches (9, 18) but neither the corner (9, 16) nor x 8.
        for (int x = 12; x <= 50; x++)
        {
            Assert.Equal(green, Pixel(app, "Draw Layer", x, 16));
            Assert.Equal(green, Pixel(app, "Draw Layer", x, 23));
            Assert.Equal(0, Pixel(app, "Draw Layer", x, 24).a);
        }
        Assert.Equal(0, Pixel(app, "Draw Layer", 8, 20).a);
        Assert.Equal(0, Pixel(app, "Draw Layer", 9, 16).a);
        Assert.Equal(green, Pixel(app, "Draw Layer", 9, 18));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job02_FillingFloodsTheClickedAreaUpToTheLinesAndSwapsBuffers()
    {
        CApplication app = Open(Outline(64, 64));
        ColouringScene.Click(At(-4f, -5.1f));
        ColouringScene.Click(At(6.3f, -3.8f));
        Assert.Equal(CPKPicture.CPKColouringType.FILL, app.picture.type);
        // The click at (20, 30) lands in the left area inside the square; the ten frames let the
        // fill finish on both buffers.
        ColouringScene.Click(Px(20, 30));
        Host.Frames(10);
        foreach (string layer in new[] { "Fill Layer 1", "Fill Layer 2" })
        {
            Assert.Equal(Red, Pixel(app, layer, 9, 9));
            Assert.Equal(Red, Pixel(app, layer, 31, 54));
            // The line pixel stays black, and both the right area and the outside stay white.
            Assert.Equal(Black, Pixel(app, layer, 32, 30));
            Assert.Equal(White, Pixel(app, layer, 33, 30));
            Assert.Equal(White, Pixel(app, layer, 3, 30));
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job03_ChoosingAThumbnailLoadsItsOutlineWithLayersHiddenUntilLoaded()
    {
        Texture2D second = Outline(64, 32);
        CApplication app = Open(Outline(64, 64), second);
        // The second thumbnail sits 2.15 units below the first. Its 64x32 picture gives the scale
        // 9 by 4.5, and the layers stay hidden until the next frame.
        ColouringScene.Click(At(-6.2f, 2.3f - 2.15f));
        Assert.False(app.picture.transform.Find("Draw Layer").gameObject.activeSelf);
        Assert.False(app.picture.transform.Find("Fill Layer 1").gameObject.activeSelf);
        Assert.Equal(new Vector3(9, 4.5f, 1), app.picture.transform.localScale);
        Engine.RunFrame();
        foreach (string layer in new[] { "Fill Layer 1", "Fill Layer 2", "Draw Layer", "Lines" })
        {
            Assert.True(app.picture.transform.Find(layer).gameObject.activeSelf);
        }
        Assert.Same(second, app.picture.picture);
        Assert.Same(second, app.picture.transform.Find("Lines").GetComponent<Renderer>().sharedMaterial.mainTexture);
        Assert.Equal(32, app.picture.transform.Find("Draw Layer").GetComponent<Renderer>().material.mainTexture.height);
        // In a 32-high outline the top line is at y = 32 - 9 = 23, so (20, 23) is black and (20,
        // 24) white.
        Assert.Equal(Black, Pixel(app, "Fill Layer 1", 20, 23));
        Assert.Equal(White, Pixel(app, "Fill Layer 1", 20, 24));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Job04_CubeShowsTheComposedPictureAndTurns()
    {
        CApplication app = Open(Outline(64, 64));
        ColouringScene.Click(At(-4f, -5.1f));
        ColouringScene.Drag(Px(12, 20), Px(20, 20), 2);
        ColouringScene.Click(At(6.3f, -3.8f));
        ColouringScene.Click(Px(40, 30));
        Host.Frames(10);
        Transform cube = GameObject.Find("Cube").transform;
        Quaternion before = cube.rotation;
        // Clicking this spot composes the layers onto the cube's texture and turns the cube.
        ColouringScene.Click(At(6.3f, 4.6f));
        Texture2D t = cube.GetComponent<Renderer>().material.mainTexture as Texture2D;
        Color32[] p = t.GetPixels32();
        // (15, 20) lies in the drawn stroke, (32, 30) on a line, (40, 40) in the filled right area
        // and (20, 50) in the unfilled left area.
        Assert.Equal(Red, p[20 * 64 + 15]);
        Assert.Equal(Black, p[30 * 64 + 32]);
        Assert.Equal(Red, p[40 * 64 + 40]);
        Assert.Equal(White, p[50 * 64 + 20]);
        Assert.NotEqual(before, cube.rotation);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FillStopsAtLinesAndEdgeIgnoresLinesSameColourAndInputDuringTheFade()
    {
        CApplication app = Open(Outline(64, 64));
        ColouringScene.Click(At(6.3f, -3.8f));
        // The click lands on a line pixel, so no fill happens and the lines stay black.
        ColouringScene.Click(Px(32, 30));
        Host.Frames(40);
        Assert.Equal(Black, Pixel(app, "Fill Layer 1", 32, 30));
        Assert.Equal(Black, Pixel(app, "Fill Layer 1", 32, 31));
        // A click outside the square must fill every outside pixel, corners included, and leave
        // the inside white.
        ColouringScene.Click(Px(3, 3));
        Host.Frames(40);
        Assert.Equal(Red, Pixel(app, "Fill Layer 1", 0, 0));
        Assert.Equal(Red, Pixel(app, "Fill Layer 2", 63, 63));
        Assert.Equal(White, Pixel(app, "Fill Layer 2", 20, 30));
        // This click starts a fill whose result is already in Fill Layer 1, while Fill Layer 2 is
        // still fading.
        ColouringScene.Click(Px(20, 30));
        Material top = app.picture.transform.Find("Fill Layer 2").GetComponent<Renderer>().material;
        Assert.InRange(top.color.a, 0.01f, 0.99f);
        Assert.Equal(Red, Pixel(app, "Fill Layer 1", 20, 30));
        Assert.Equal(White, Pixel(app, "Fill Layer 2", 20, 30));
        // This click comes during the fade and must be ignored, so (40, 30) stays white on both
        // layers.
        ColouringScene.Click(Px(40, 30));
        Host.Frames(40);
        Assert.Equal(1f, top.color.a);
        foreach (string layer in new[] { "Fill Layer 1", "Fill Layer 2" })
        {
            Assert.Equal(Red, Pixel(app, layer, 20, 30));
            Assert.Equal(White, Pixel(app, layer, 40, 30));
        }
        // Filling an area that already has the brush colour leaves it red.
        ColouringScene.Click(Px(20, 30));
        Host.Frames(40);
        Assert.Equal(Red, Pixel(app, "Fill Layer 1", 20, 30));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SmallBrushEraserGaplessLineAndReloadingTheSamePictureClears()
    {
        CApplication app = Open(Outline(64, 64));
        app.picture.brushSize = 2;
        // A size-2 click at (40, 40) must paint exactly the 2x2 block 40..41 by 40..41.
        ColouringScene.Click(Px(40, 40));
        for (int x = 38; x <= 43; x++)
        {
            for (int y = 38; y <= 44; y++)
            {
                bool inside = x >= 40 && x <= 41 && y >= 40 && y <= 41;
                Assert.Equal(inside ? 255 : 0, Pixel(app, "Draw Layer", x, y).a);
            }
        }
        app.picture.brushSize = 1;
        // A size-1 drag of only 2 steps across 40 columns must still leave a painted pixel in each
        // column, so the stroke is joined between points.
        ColouringScene.Drag(Px(10, 10), Px(50, 30), 2);
        for (int x = 10; x <= 50; x++)
        {
            bool painted = false;
            for (int y = 10; y <= 31; y++)
            {
                painted |= Pixel(app, "Draw Layer", x, y).a == 255;
            }
            Assert.True(painted, "gap at column " + x);
        }
        // Picks the eighth palette spot and then the tool at (6.3, 2.8); the click that follows
        // must clear (40, 41) and leave the red line at (10, 10).
        ColouringScene.Click(At(-4f + 7 * 1.1f, -5.1f));
        ColouringScene.Click(At(6.3f, 2.8f));
        ColouringScene.Click(Px(40, 41));
        Assert.Equal(0, Pixel(app, "Draw Layer", 40, 41).a);
        Assert.Equal(Red, Pixel(app, "Draw Layer", 10, 10));
        // Choosing the first thumbnail again reloads the same picture, and after one frame the
        // draw layer is cleared and shown.
        ColouringScene.Click(At(-6.2f, 2.3f));
        Engine.RunFrame();
        Assert.Equal(0, Pixel(app, "Draw Layer", 10, 10).a);
        Assert.True(app.picture.transform.Find("Draw Layer").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
