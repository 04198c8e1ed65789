// The colouring screen run as the host would run it: the pictures are PNG files, the mouse is fed
// from input lines (click X Y, drag X1 Y1 X2 Y2, key A, wait SECONDS; screen pixels from the
// bottom left of a 1024x768 screen), then CPKPicture.texture and the fill layer are written.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the colouring screen without a display. It loads each picture file into a texture, builds
/// the scene with ColouringScene.Build and runs one frame. It then replays standard-input lines as
/// clicks, drags, key presses and waits, each advancing Engine frames. Finally it writes the
/// picture's texture and the texture of the "Fill Layer 1" child as PNGs, prints brush colour, size
/// and mode, and exits 1 if Engine recorded exceptions (2 for too few arguments).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: example TEXTURE_OUT.png FILL_OUT.png PICTURE.png [PICTURE.png ...] < input");
            return 2;
        }
        string data = Path.Combine(Path.GetTempPath(), "colouring-example");
        Directory.CreateDirectory(data);
        // Set before Build, so the storage folders derived from persistentDataPath fall under this
        // temp folder.
        Application.persistentDataPath = data;
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src");

        Texture2D[] pictures = args.Skip(2).Select(file =>
        {
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the file's
            // dimensions.
            Texture2D t = new Texture2D(2, 2);
            t.LoadImage(File.ReadAllBytes(file));
            return t;
        }).ToArray();
        CApplication app = ColouringScene.Build(pictures);
        Engine.RunFrame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            // Unparsable arguments become 0, so "click 10 x" clicks at (10, 0).
            float[] n = w.Skip(1).Select(s => float.TryParse(s, out float v) ? v : 0).ToArray();
            switch (w[0])
            {
                case "click":
                    ColouringScene.Click(new Vector3(n[0], n[1], 0));
                    break;
                case "drag":
                    // Ten steps give eleven frames with the button held, then one release frame.
                    ColouringScene.Drag(new Vector3(n[0], n[1], 0), new Vector3(n[2], n[3], 0), 10);
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                    Input.SetKey(key, true);
                    Engine.RunFrame();
                    Input.SetKey(key, false);
                    Engine.RunFrame();
                    break;
                case "wait":
                    // Time is counted at 60 frames a second, rounded up: "wait 0.5" runs 30 frames
                    // and "wait 0.01" runs 1.
                    Engine.RunFrames((int)Math.Ceiling(n[0] * 60));
                    break;
                default:
                    Console.Error.WriteLine("unknown input: " + line);
                    break;
            }
        }

        CPKPicture picture = app.picture;
        File.WriteAllBytes(args[0], picture.texture.EncodeToPNG());
        Texture2D fill = picture.transform.Find("Fill Layer 1").GetComponent<Renderer>().material.mainTexture as Texture2D;
        File.WriteAllBytes(args[1], fill.EncodeToPNG());
        Console.WriteLine("brush colour: " + picture.brushColor);
        Console.WriteLine("brush size: " + picture.brushSize);
        Console.WriteLine("mode: " + picture.type);
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
