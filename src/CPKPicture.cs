using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using System.IO;

[ExecuteInEditMode] // The layers are also prepared and updated in the Editor.
public class CPKPicture : MonoBehaviour {

	// The picture with the lines to colour.
	public Texture2D picture;

	// Methods to get information about this Picture.

	// This method will get the Picture as the user wants to appear (with the fill).
	public Texture2D texture {
		get{
			return GetTexture();
		}
	}

	// This method returns true when the Picture is Loaded.
	public bool loaded{
		get{
			return _loaded;
		}
	}

	// We use this method to change the Picture.
	public void LoadPicture(Texture2D newPicture){
		if (newPicture == picture) {
			Clear ();
		} else {
			picture = newPicture;
			_loaded = false;
		}
	}

	// This method Clears all the Picture.
	public void Clear(){
		FillLayers ();
		backBuffer = 1;
		SetBackBuffer ();
	}

	// This method clears only the draw layer.
	public void ClearDraw(){
		FillDraw ();
	}

	// This method clears only the fill layer.
	public void ClearFill(){
		FillFill ();
	}

	// This method gets the Fill and Draw layer and the Lines layer to generate the Texture.
	Texture2D GetTexture(){

		// We get the FillTexture layer, draw all in and then the lines.
		Texture2D drawTexF = (bb1.GetComponent<Renderer>().material.mainTexture as Texture2D);
		// The fill layer is composited first, then the draw layer over it, then the lines on top;
		// the draw pixels only overwrite where their alpha is above zero, so unpainted areas keep
		// the fill colour.
		List<Color32> colors32F = AddLines (AddDraw(new List<Color32>(drawTexF.GetPixels32())), false);
		Texture2D textureF = new Texture2D (drawTexF.width, drawTexF.height);
		textureF.SetPixels32 (colors32F.ToArray());
		textureF.Apply ();


		// Then the same with what the screen shows under the draw layer: the relleno layer while
		// the main camera shows its layer (UI2, as ChangueMode toggles it), else textureF, so the
		// fill stays in it; textureF is then destroyed. Both must have texWidth*texHeight pixels.
		Texture2D drawTex = textureF;
		if ((Camera.main.cullingMask & 1 << brell.layer) != 0) {
			drawTex = (brell.GetComponent<Renderer>().material.mainTexture as Texture2D);
		}
		List<Color32> colors32 = AddLines (AddDraw(new List<Color32>(drawTex.GetPixels32())), false);
		Texture2D texture = new Texture2D (textureF.width, textureF.height);
		texture.SetPixels32 (colors32.ToArray());
		texture.Apply ();
		DestroyImmediate (textureF);

		return texture; // And we return the texture.

	}

	Texture2D GetBackgroundTexture(){
		return texture;
	}

	// Variables accessibles from the Editor:

	public CPKColouringType type = CPKColouringType.DRAW;

	// The background color.
	public Color backgroundColor = Color.white;

	// The brush color.
	public Color brushColor = Color.green;

	// The border color and size.
	public Color borderColor = Color.gray;
	public float borderSize = 0.2f;

	// The brush size.
	public int brushSize = 4;

	// Fill speed (Only used at Play Mode).
	public float fillSpeed = 0.5f;

	// Flag to make lines visible only at Editor Mode.
	public bool setLines = true;


	// Runtime Layers

	// The back layer.
	GameObject back;

	// The lines layer.
	GameObject lines;

	// The border layer.
	GameObject border;

	// The brush layers.
	int backBuffer = 1; // Brush Layer Flag.
	GameObject bb1; // Brush Layer 1
	GameObject bb2; // Brush Layer 2
    public GameObject bd; // Brush Draw Layer
    public Material _matRell; // Brush Second Layer
    [HideInInspector]
    public GameObject brell;
    private GameObject cLayer; // Current layer.

	// Layers visibility flags.
	[HideInInspector]public bool matLoaded = false;

	// Is loaded?
	private bool isValid;
	bool _loaded = true;

	// Variables to modify the brush.
	bool hasPrevious = false; // Whether there is a previous draw point.
	Vector2 previousPoint = Vector2.zero;


	// Previous CPKColouringType.
	CPKColouringType _type = CPKColouringType.DRAW;

	// Previous Picture.
	Texture2D _picture;

	// Previous Back Ground Color.
	Color _backGroundColor = Color.white;

	// Previous Brush Size.
	int _brushSize = 4;

	// Previous Brush Color.
	Color _brushColor = Color.white;

	// Runtime colors in Fill Mode.
	Color32[] colors32Fill;

	// Runtime colors in Draw Mode.
	Color32[] colors32Draw; 



	// Fill Flags.
	bool isFilling = false;
	bool inFill = false;
	float fillTime = 0;

	// Fill Color.
	Color32 org;
	Color32 bColor;


	// Pixel corresponding to the Brush Sixe.
	List<Color> fill = new List<Color>();

	// Stack of colors to select the colours that need to be filled.
	List<Vector2> stack = new List<Vector2>();

	// Texture Sizes.
	int texWidth,texHeight;



	// Enum of type: Draw or Fill.
	public enum CPKColouringType{FILL,DRAW}

	// Makes the Back and the Lines materials unique.
	void StartEditor(){
		if (!matLoaded) {
			back.GetComponent<Renderer>().sharedMaterial = new Material(back.GetComponent<Renderer>().sharedMaterial);
			lines.GetComponent<Renderer>().sharedMaterial = new Material(lines.GetComponent<Renderer>().sharedMaterial);
			matLoaded = true;
		}


	}


	// Swaps the draw layer from bb1 to bb2.
	void SwapBackBuffer(){
		if (backBuffer == 1) {
			Texture2D newCopy = bb2.GetComponent<Renderer> ().material.mainTexture as Texture2D;
			newCopy.SetPixels32 ((bb1.GetComponent<Renderer> ().material.mainTexture as Texture2D).GetPixels32 ());
			newCopy.Apply ();
			backBuffer = 2;
		} else {
			Texture2D newCopy = bb1.GetComponent<Renderer> ().material.mainTexture as Texture2D;
			newCopy.SetPixels32 ((bb2.GetComponent<Renderer> ().material.mainTexture as Texture2D).GetPixels32 ());
			newCopy.Apply ();
			backBuffer = 1;
		}

		SetBackBuffer ();
	}

	// Sets the current layer depends on application mode: DRAW or FILL.
	void SetBackBuffer(){

		switch(type){
		case CPKColouringType.FILL:
			bb2.SetActive (true);

			// The buffer at depth 0.002 is behind the one at 0.001; cLayer is the back one, which
			// receives fills while the front one fades out.
			if (backBuffer == 1) {
				bb2.transform.localPosition = new Vector3 (0, 0, 0.001f);
				bb1.transform.localPosition = new Vector3 (0, 0, 0.002f);

				bb2.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f);
				bb1.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f);

				cLayer = bb1;
			} else {
				bb1.transform.localPosition = new Vector3 (0, 0, 0.001f);
				bb2.transform.localPosition = new Vector3 (0, 0, 0.002f);

				bb1.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f);
				bb2.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f);

				cLayer = bb2;
			}

			break;
		
		case CPKColouringType.DRAW:
			cLayer = bd;
			break;
		}



	}

	// Creates the brush size and the brush size colors. Only prepare for this size.
	void FillSize(){
		// For brushSize 5, hBrushSize is 2 and the mask is a 5x5 grid with a disc of radius 2
		// centred at (2,2); odd sizes leave the last row and column clear because the loops stop
		// before hBrushSize.
		int hBrushSize = brushSize / 2;

		int center = hBrushSize;
		int centerY = hBrushSize;

		fill.Clear ();

		// Empty the fill.
		for (int i = 0; i < (brushSize*brushSize); i++) {
			fill.Add (Color.clear);
		}
		
		// Fill the circle.
		for (int i = -hBrushSize; i < hBrushSize; i++) {
			// Half-width of the disc at column offset i; for hBrushSize 4 and i 2 it is
			// (int)sqrt(12) = 3.
			int minMax = (int)(Mathf.Sqrt(hBrushSize * hBrushSize - i*i));
			for (int val = -minMax; val < minMax; val++) {
				// The mask stores brushColor, not a flag, so DrawPoint compares against
				// brushColor; the mask must be rebuilt whenever the colour changes.
				fill [((val + centerY) * brushSize) + (i + center)] = brushColor;
			}
		}

		_brushSize = brushSize;
		_brushColor = brushColor;
	}

	// All lines become black and with the alpha value of the texture.
	void SetLines(){
		Texture2D linesTex = (lines.GetComponent<Renderer> ().sharedMaterial.mainTexture as Texture2D);
		Color[] col = linesTex.GetPixels ();
		for (int i = 0; i < col.Length; i++) {
			col [i] = new Color (0, 0, 0, col [i].a);
		}
		linesTex.SetPixels (col);
		linesTex.Apply ();
	}

	// Add Black lines to the output.
	List<Color32> AddLines(List<Color32> colors32, bool clear){
		Texture2D linesTex = (this.lines.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D);
		Color[] lines = linesTex.GetPixels ();
		if (clear) { // Clear the output before.
			colors32.Clear ();
		}

		for (int i = 0; i < linesTex.height; i++) {
			for (int j = 0; j < linesTex.width; j++) {
				if (clear) {
					colors32.Add (backgroundColor);
					// Line pixels are indexed with texWidth while the loop runs over linesTex's
					// own size, so the lines texture must match the back texture's dimensions.
					if (lines [i * texWidth + j].a > 0.5f) {
						// Only pixels with alpha above one half count as line, so soft antialiased
						// edges are left as background and stay fillable.
						colors32 [colors32.Count - 1] = lines [i * texWidth + j];
					}
				} else {
					if (lines [i * texWidth + j].a > 0.5f) {
						colors32 [i * texWidth + j] = lines [i * texWidth + j];
					}
				}

			}
		}

		return colors32;
	}

	// Only add draw to the ouput.
	List<Color32> AddDraw(List<Color32> colors32){
		Texture2D drawTex = (bd.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D);
		Color[] draw = drawTex.GetPixels ();
		

		for (int i = 0; i < drawTex.height; i++) {
			for (int j = 0; j < drawTex.width; j++) {
				// Any alpha above zero counts as painted; cleared draw pixels have alpha 0 and so
				// never overwrite the layer below.
				if (draw [i*texWidth + j].a > 0) {
					colors32 [i * texWidth + j] = draw [i * texWidth + j];
					}

			}
		}
		



		return colors32;
	}

	// Fill the Draw Buffer with transparent draw color.
	void FillDraw(){
		// Cleared draw pixels keep the background RGB with alpha 0, so they are invisible on
		// screen but still carry the background colour.
		Color32 clear = new Color32 ((byte)(backgroundColor.r * 255f), (byte)(backgroundColor.g * 255f), (byte)(backgroundColor.b * 255f), (byte)(0));
		for (int i = 0; i < colors32Draw.Length; i++) {
			colors32Draw [i] = clear;
		}
		(bd.GetComponent<Renderer> ().material.mainTexture as Texture2D).SetPixels32(colors32Draw);
		(bd.GetComponent<Renderer> ().material.mainTexture as Texture2D).Apply ();
        // When loading from edit in the two listed scenes, the draw layer's texture is replaced by
        // bd_aux after the clear, so the cleared pixels are not what is shown.
        if (AppManager.Manager.loadFromEdit)
        { 
            if (SceneManager.GetSceneByName("Versionar3") == SceneManager.GetActiveScene() || SceneManager.GetSceneByName("Versionar2") == SceneManager.GetActiveScene())
             {
                 bd.GetComponent<Renderer>().material.mainTexture = bd_aux;
             }
        }
	}
    public Texture bd_aux;
	// Fill both lines and the fill buffer.
	void FillFill(){
		List<Color32> colors32 = new List<Color32> ();
		colors32 = AddLines (colors32, true);
		colors32Fill = colors32.ToArray ();

		(bb1.GetComponent<Renderer> ().material.mainTexture as Texture2D).SetPixels32(colors32Fill);
		(bb1.GetComponent<Renderer> ().material.mainTexture as Texture2D).Apply();

		(bb2.GetComponent<Renderer> ().material.mainTexture as Texture2D).SetPixels32(colors32Fill);
		(bb2.GetComponent<Renderer> ().material.mainTexture as Texture2D).Apply();
	}

	// Fill all the layers.
	void FillLayers(){
		List<Color32> colors32 = new List<Color32> ();
		// In Edit Mode bb1 is not set by Start for every path, so the back layer doubles as the
		// first fill buffer.
		if (bb1 == null)
			bb1 = back;
		

		//
		// BACK LAYER
		//

		// Destroy the old texture.
		if (bb1.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
			DestroyImmediate (bb1.GetComponent<Renderer> ().sharedMaterial.mainTexture);
		}

		// Create the texture.
		(bb1.GetComponent<Renderer> ().sharedMaterial.mainTexture) = new Texture2D(picture.width,picture.height);
		Texture2D backTex = bb1.GetComponent<Renderer> ().sharedMaterial.mainTexture as Texture2D;

		// Get the size.
		texWidth = backTex.width;
		texHeight = backTex.height;



		//
		// FILL AND DRAW LAYERS
		//

		Texture2D backTexF = null;
		// The draw and second fill layers exist only in Play Mode; in the Editor only the back
		// texture is rebuilt.
		if (Application.isPlaying) {
			// Destroy the old texture.
			if (bd.GetComponent<Renderer> ().material.mainTexture != null) {
				DestroyImmediate (bd.GetComponent<Renderer> ().sharedMaterial.mainTexture);
			}

			// Create the texture.

			(bd.GetComponent<Renderer> ().sharedMaterial.mainTexture) = new Texture2D (picture.width, picture.height);
			colors32Draw = (bd.GetComponent<Renderer> ().material.mainTexture as Texture2D).GetPixels32 ();
			FillDraw ();

			// Destroy the old texture.
			if (bb2.GetComponent<Renderer> ().material.mainTexture != null) {
				DestroyImmediate (bb2.GetComponent<Renderer> ().material.mainTexture);
			}

			// Create the texture.
			(bb2.GetComponent<Renderer> ().sharedMaterial.mainTexture) = new Texture2D (picture.width, picture.height);
			backTexF = (bb2.GetComponent<Renderer> ().sharedMaterial.mainTexture as Texture2D);

		}


		//
		// LINES LAYER.
		//
		if (setLines) {
			SetLines ();
		}


		//
		// FILL OUTPUTS.
		//

		colors32 = AddLines (colors32, true);

		// colors32Fill is the flood-fill working copy; it must be rebuilt whenever the back
		// texture is, because Fill reads it instead of the texture.
		colors32Fill = colors32.ToArray ();

		backTex.SetPixels32 (colors32Fill);
		backTex.Apply ();


		if (Application.isPlaying && backTexF != null) {
			backTexF.SetPixels32 (colors32Fill);
			backTexF.Apply ();
		}

		_backGroundColor = backgroundColor; // To keep the color.

		// FillSize runs last because it needs the final brushSize and brushColor and records them
		// as the applied values.
		FillSize (); // Chages the brush aspect.

	}
	
	// Editor update.
	void UpdateEditor(){
		if (lines.GetComponent<Renderer> ().sharedMaterial.mainTexture != picture && picture != null) {

			lines.GetComponent<Renderer> ().sharedMaterial.mainTexture = picture;
			(back.GetComponent<Renderer> ().sharedMaterial.mainTexture) = new Texture2D (picture.width, picture.height);
			FillLayers ();
			_backGroundColor = backgroundColor;
		}

		if (backgroundColor != _backGroundColor) {
			FillLayers ();
		}
	}


	private CanvasManager _cm;
	Shader _shader;

	// We make all stuff when we start the game.
	void Start(){

		_cm = FindObjectOfType<CanvasManager> ();

		_shader = Shader.Find("Unlit/Transparent");

		// Find the back layer.
		Transform find = gameObject.transform.FindChild ("Back");


		if (find != null) {
			back = find.gameObject;
		}

		// Find the lines layer.
		find = gameObject.transform.FindChild ("Lines");
		if (find != null) {
			lines = find.gameObject;
		}

		// Find the border layer.
		find = gameObject.transform.FindChild ("Border");
		if (find != null) {
			border = find.gameObject;
		}

		if (back == null || lines == null) {
			isValid = false;
		}

		// Set the type to see if we have to change it later.
		_type = type;

		// Set the picture to see if we have to change it later.
		_picture = picture;

		// isValid is always true here, overriding the check above, so Update runs even when Back
		// or Lines is missing.
		isValid = true;

		bb1 = back;

		if (!Application.isPlaying) {
			StartEditor ();
		} else { // When we are in Play Mode.

			// Create the brush layer 1.
			NewMesh(back);

			// Create the brush draw layer.
            
			bd = Instantiate (back); // Instantiate as a new GameObject
			bd.transform.parent = bb1.transform.parent; // Add the parent to the transform object hierarchy
            
			bd.transform.localScale = bb1.transform.localScale; // Change the size of the layer
            
			bd.GetComponent<Renderer> ().material.mainTexture = null; // Set the texture in null
			bd.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f); // Set the alpha of the texture that will be shown to 1.
            
			bd.transform.localPosition = new Vector3 (0, 0, 0.0005f); // Change the layer position it should be just in the middle.
			bd.name = "Draw Layer"; // For seeing in the log.
            
            // Create the brush layer 2.
            
			bb2 = Instantiate (back);  // Instantiate as a new Game Object
			bb2.transform.parent = bb1.transform.parent; // Add the parent to the transform object hierarchy
			bb2.GetComponent<Renderer> ().material.mainTexture = null; // Set the texture in null
			bb2.transform.localScale = bb1.transform.localScale; // Change the size of the layer
			bb2.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 1f); // Set the alpha of the texture that will be shown to 1.
			bb2.transform.localPosition = new Vector3 (0, 0, 0.002f); // Change the layer position it should be just in front of 1.
			bb2.name = "Fill Layer 2";
			bb1.name = "Fill Layer 1";


            // Create the brush Layer Draw

            brell = GameObject.CreatePrimitive(PrimitiveType.Quad);
            brell.name = "CapaRelleno";
            brell.transform.parent = bd.transform;
            brell.transform.localScale = bd.transform.localScale;

            brell.GetComponent<Renderer>().material.mainTexture = _matRell.mainTexture;
            brell.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
            brell.transform.localPosition = bd.transform.localPosition;
            brell.layer = LayerMask.NameToLayer("UI2");
            Material m = brell.GetComponent<Renderer>().sharedMaterial;
            m.shader = _shader;


            // Fill the layers.
            FillLayers ();


             SetBackBuffer ();


			// Make the lines layer unique.
			NewMesh (lines);

            if (!AppManager.Manager.loadFromVideo)
            {
                _myimg = GameObject.Find("Auxiliar").GetComponent<Image>();
            }
            
        }


    }


	// Halt, DESTROY ALL!
	void OnDestroy(){
		if (!Application.isPlaying) {
			if (back != null) {
				if (back.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
					DestroyImmediate (back.GetComponent<Renderer> ().sharedMaterial.mainTexture);
				}
				DestroyImmediate (back.GetComponent<Renderer> ().sharedMaterial);
			}

			if (lines != null) {
				DestroyImmediate (lines.GetComponent<Renderer> ().sharedMaterial);
			}
                             
		}
	}

	// A little function to create new mesh for a gameobject that needs it.
	Mesh NewMesh(GameObject g){
		MeshFilter filter = g.GetComponent<MeshFilter>();
		Vector2 size = new Vector2 (1, 1);

		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[]
		{
			new Vector3(size.x /2 * -1, size.y/2, 0),
			new Vector3(size.x /2, size.y/2, 0),
			new Vector3(size.x /2, size.y/2 * -1, 0),
			new Vector3(size.x /2 * -1, size.y/2 * -1, 0)
		};
		mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };

		Vector2[] uv = new Vector2[]
		{
			new Vector2(1, 0),
			new Vector2(0, 0),
			new Vector2(0,1),
			new Vector2(1,1)
		};
		mesh.uv = uv;

		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		filter.mesh = mesh;
		return mesh;
	}


	// This function is used to get the color in a Vector2 point.
	Color32 GetColor(Vector2 point){

		int x = (int)point.x;
		int y = (int)point.y;

		// Points outside the texture report the fill colour, which never equals org once Fill has
		// checked org, so the flood stops at the edges.
		if (x >= 0 && x < texWidth && y >= 0 && y < texHeight) {
			return colors32Fill [(y*texWidth) + x];
		} else {
			return bColor;
		}

	}


	// Fill using the color at the position of the mouse.
	bool Fill(){
		return Fill (false,Vector2.zero);
	}

	// Fill to a point when we change to the fill mode but the mouse was in the middle of the picture.
	bool Fill(Vector2 point){
		return Fill (true, point);
	}

	// Fill an area iteratively using a stack.
	bool Fill(bool newFill, Vector2 point){
		inFill = true;
		Vector2 current = Vector2.zero;

		// The fill colour is built in bytes so it compares exactly with pixels in colors32Fill.
		bColor = new Color32((byte)(255 * brushColor.r), (byte)(255 * brushColor.g), (byte)(255 * brushColor.b), (byte)(255 * brushColor.a));

		// If is a new Fill or a resume (we choose while in resume the mouse were in the canvas, in this moment this method continues)
		if (newFill) {

			{
				// point is in local units measured from the lower-left corner; scaling by
				// texWidth/localScale.x turns it into a pixel. With scale 2 and width 512, x 1.0
				// gives pixel 256.
				int newPointX = (int) ((point.x / transform.localScale.x) * texWidth);
				int newPointY = (int) ((point.y / transform.localScale.y) * texHeight);

				point = new Vector2 (newPointX, newPointY);
			}



			org = colors32Fill [((int)point.y * texWidth) + (int)point.x];
			// Clicking a pixel already in the fill colour or opaque black returns at once; without
			// the first check the flood would loop forever, re-adding pixels that still match org.
			if (org.Equals (bColor) || org.Equals (new Color32 (0, 0, 0, 255))) { // If the color of the point is already in use, we do nothing.

				return false;
			}
			else
			stack.Add (point);
		}

		while (stack.Count > 0) { 
			current = stack [stack.Count - 1]; // We always take the point in the top of the stack.
			stack.RemoveAt (stack.Count - 1);
			// Each pixel is recoloured when popped, so it no longer equals org and is not pushed
			// again from later neighbours; a pixel can still be pushed twice before it is popped.
			colors32Fill [((int)current.y * texWidth) + (int)current.x] = bColor; // We paint only 1 point.


			// We save the information of the 4 points or this point.
			Vector2 neighbour = current + new Vector2 (1, 0);
			if (GetColor (neighbour).Equals (org)) {
				stack.Add (neighbour);
			}

			neighbour = current + new Vector2 (-1, 0);
			if (GetColor (neighbour).Equals (org)) {
				stack.Add (neighbour);
			}

			neighbour = current + new Vector2 (0, 1);
			if (GetColor (neighbour).Equals (org)) {
				stack.Add (neighbour);
			}

			neighbour = current + new Vector2 (0, -1);
			if (GetColor (neighbour).Equals (org)) {
				stack.Add (neighbour);
			}



		}

		(cLayer.GetComponent<Renderer> ().material.mainTexture as Texture2D).SetPixels32 (colors32Fill);
		(cLayer.GetComponent<Renderer> ().material.mainTexture as Texture2D).Apply ();

		// Always false, so isFilling never stays set and each fill completes in one call.
		return false;
	}



	// Change a pixel color and the neighbors.
	void DrawPoint(Vector2 point){
		int x = (int) point.x;
		int y = (int) point.y;

		int center = brushSize / 2;

		int minX = x - center;
		int maxX = x + center;

		int minY = y - center;
		int maxY = y + center;

		int xbrush = 0;
		int ybrush = 0;

		// Brushes under 3 pixels skip the round mask and paint a small square from (x,y) upward.
		if (brushSize < 3) {
			for (int i = x; i < x + brushSize; i++) {
				for (int j = y; j < y + brushSize; j++) {
					if (i >= 0 && i < texWidth && j >= 0 && j < texHeight) {
						colors32Draw [j * texWidth + i] = brushColor;
					}
				}
			}
			return;
		}

		for (int i = minX; i <= maxX; i++) {
			ybrush = 0;
			for (int j = minY; j <= maxY; j++) {
				if (i >= 0 && i < texWidth && j >= 0 && j < texHeight && brushColor.Equals (fill [ybrush * brushSize + xbrush])) {

					// Painting with the background colour writes transparent pixels, which acts as
					// an eraser over the fill layer.
					if (brushColor != backgroundColor) {
						colors32Draw [j * texWidth + i] = brushColor;
					} else {
						colors32Draw [j * texWidth + i] = new Color32 ((byte)(backgroundColor.r * 255f), (byte)(backgroundColor.g * 255f), (byte)(backgroundColor.b * 255f), (byte)0);
					}
				}


				ybrush++;
				// The mask is brushSize wide but the span minY..maxY can be one wider for even
				// sizes, so the counters stop at brushSize to stay inside the mask.
				if (ybrush == brushSize) {
					break;
				}

			}
			xbrush++;
			if (xbrush == brushSize) {
				break;
			}

		}
	}

	// Draw an area with Bresenham line algorithm.
	void Draw(Vector2 point){

        if (bd_aux != null)
        {
            Color32[] colors32Aux = ((Texture2D)(bd_aux)).GetPixels32();
            // When bd_aux is set, the draw buffer is replaced by its pixels on every call, so
            // strokes are drawn onto a fresh copy of bd_aux each time.
            colors32Draw = colors32Aux;
        }
        //@NOTE Calculates the size and the position to add to the draw buffer.
        {
            int newPointX = (int)((point.x / transform.localScale.x) * texWidth);
            int newPointY = (int)((point.y / transform.localScale.y) * texHeight);

            point = new Vector2(newPointX, newPointY);
        }

        // If we have a previous point to get a correct line.       
        if (hasPrevious) {
			int x0 = (int) previousPoint.x;
			int y0 = (int) previousPoint.y;

			int dx = (int) Mathf.Abs (point.x - x0);
			int dy = (int) Mathf.Abs (point.y - y0);

			int sx = -1;
			if (x0	< point.x) {
				sx = 1;
			}

			int sy = -1;
			if (y0	< point.y) {
				sy = 1;
			}
            ///Aqui es donde cambio el tamaño de la linea
            if (brushSize > 40) 
            {
                // For brushes over 40, steps grow by brushSize/10 pixels; brushSize 80 moves 8
                // pixels per step, and the clamps below stop each axis on the target.
                sx *= brushSize / 10;
                sy *= brushSize / 10;
            }
			int err = dx - dy;

			int e2;
			while (true) {
				DrawPoint (new Vector2 (x0, y0));
				// The clamps guarantee x0 and y0 reach the end point exactly even with enlarged
				// steps, so this exit is always hit.
				if (x0 == (int)point.x && y0 == (int)point.y) {
					break;
				}

				e2 = 2 * err;
                if (e2 > -dy) 
                {
					err -= dy;
					x0 += sx;
					if((sx > 0 && x0 > (int)point.x) || (sx < 0 && x0 < (int)point.x)){
						x0 = (int)point.x;
					}
				}

                if (e2 < dx) 
                {
					err += dx;
					y0 += sy;
					if((sy > 0 && y0 > (int)point.y) || (sy < 0 && y0 < (int)point.y)){
						y0 = (int)point.y;
						}
				}
			}
		} else {
			DrawPoint (point);
		}

		(bd.GetComponent<Renderer> ().material.mainTexture as Texture2D).SetPixels32 (colors32Draw);
		(bd.GetComponent<Renderer> ().material.mainTexture as Texture2D).Apply ();

		// The stroke continues from this pixel-space point until the mouse button is released.
		hasPrevious = true;
		previousPoint = point;
	}

	// Prepare to change anything for the new state.
	void UpdateApplication(){
		if (backgroundColor != _backGroundColor) {
			Clear ();
		}

		if (brushSize != _brushSize || _brushColor != brushColor) {
			FillSize ();
		}

		if (_type != type) {
			// Switching mode resets to the first fill buffer so cLayer and layer depths are
			// consistent with the new type.
			backBuffer = 1;
			SetBackBuffer ();
			_type = type;
		}
		if (picture != _picture) {

			lines.GetComponent<Renderer> ().sharedMaterial.mainTexture = picture;

			if (back.GetComponent<Renderer> ().sharedMaterial.mainTexture != null) {
				DestroyImmediate (back.GetComponent<Renderer> ().sharedMaterial.mainTexture);
			}
			(back.GetComponent<Renderer> ().sharedMaterial.mainTexture) = new Texture2D (picture.width, picture.height);
			Clear ();

			_picture = picture;
			_loaded = true;

		}

		if (inFill) {
			fillTime += Time.deltaTime;

			if (fillTime >= fillSpeed) {
				fillTime = fillSpeed;
				inFill = false;
			}


			// The top fill layer fades from alpha 1 to 0 over fillSpeed seconds, revealing the
			// freshly filled buffer below.
			Color fadeColor = new Color (1f, 1f, 1f, 1f - (fillTime / fillSpeed));

			if (backBuffer == 1) {
				bb2.GetComponent<Renderer> ().material.color = fadeColor;
			} else {
				bb1.GetComponent<Renderer> ().material.color = fadeColor;
			}





			// After the fade the new pixels are copied into the faded buffer and the roles swap,
			// so both buffers match before the next fill.
			if (!inFill) {
				SwapBackBuffer ();
				fillTime = 0;	
			}


		}

		RaycastHit hit;

		switch (type) {
			case CPKColouringType.FILL:

				// Input is ignored while a fade runs, so a new fill cannot start on a buffer that
				// is still being revealed.
				if (!inFill) {
					if (isFilling) { // If we started filling and we are in stop regions.
						isFilling = Fill ();
					} else { // Every time we pulse left button.

						if (Input.GetMouseButtonDown (0)) {
							if (cLayer.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
								isFilling = Fill (hit.point-transform.position + (transform.localScale/2));
							}
						}
					}
				}

				break;

			case CPKColouringType.DRAW:

				if (Input.GetMouseButton (0)) {
					if (cLayer.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
						Draw (hit.point - transform.position + (transform.localScale / 2)); // We pass the collision point (it is transformed to use as position).
					}

				} else if (Input.GetMouseButtonUp (0)) {// Reset the flags when we liberate the left mouse button.
					hasPrevious = false;
				}

				break;
		}


	}

	public UnityEngine.UI.Image _myimg;
	// When nothing occours.
	void Update () {
		if (!isValid) {
			return;
		}

		// Defines the limits of the brush and the border.
		if (brushSize < 1) {
			brushSize = 1;
		}
		// The brush is kept between 1 and 250 pixels and the border between 0 and 1 every frame,
		// before anything reads them.
		if (brushSize > 250) {
			brushSize = 250;
		}

		if (borderSize < 0) {
			borderSize = 0;
		}
		if (borderSize > 1) {
			borderSize = 1;
		}

		// Update the border.
		if (border == null) {
			Transform find = gameObject.transform.FindChild ("Border");
			if (find != null) {
				border = find.gameObject;
			}
		}
		border.GetComponent<Renderer> ().sharedMaterial.color = borderColor;
		border.transform.localScale = new Vector3 (1f+borderSize, 1f + borderSize, 0.001f);


		// Execute the code depending on whether we are in Edit Mode or in Play Mode.
		if (!Application.isPlaying) {
			UpdateEditor ();
		} else {
			UpdateApplication ();
		}

        if (Input.GetKeyUp(KeyCode.A))
        {
            _myimg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

    }
    public CameraImagePicker _cip;

    public void CallSaveTexture()
    {
        StartCoroutine(SaveTexture());
    }

    public IEnumerator SaveTexture()
    {
        // Saving must finish before loading, as the load reads the stored file path.
        yield return StartCoroutine(_cip.SaveImagePNG(texture, "Auxiliar"));
        yield return StartCoroutine(_cip.LoadImage(_cip.imageStoragePath));
        _myimg.material.mainTexture = _cip.textureStorage;

        _cm.ChangueMode();
        _cm.InstanceMini();
        
    }


  
    private string imageStoragePath;

   
    
}
