/*
 * A Unity controller for a colouring screen that wires named scene objects to a CPKPicture. Start
 * finds the pointer, mode buttons and cube by name, tints the colour and brush buttons, and builds
 * a column of clickable thumbnails from textures. It also puts the picture into draw mode with
 * brush size 22. Each frame, Update either waits for a chosen picture to finish loading or, on a
 * left click, raycasts the mouse against colour, brush, mode, thumbnail and cube objects. The cube
 * spins constantly, and off iOS and Android a pointer object follows the mouse.
 */
using UnityEngine;
using System.Collections.Generic;

public class CApplication : MonoBehaviour
{
	public Texture2D[] textures;
	/// <summary>
	/// Palette indexed by button number minus one; a currentColor past its end makes the brushes
	/// and brush colour gray.
	/// </summary>
	public Color[] colors;
	public int[] sizes;

	public Texture2D draw_normal;
	public Texture2D draw_over;
	public Texture2D fill_normal;
	public Texture2D fill_over;
	public Texture2D brush_normal;
	public Texture2D brush_selected;

	public Material solidMaterial;
	public Material borderMaterial;
	public CPKPicture picture;

	GameObject pointer;
	GameObject draw;
	GameObject fill;
	GameObject cube;

	GameObject pictureContainer;

	/// <summary>
	/// Non-null means a picture load is pending, and Update ignores clicks until picture.loaded
	/// turns true.
	/// </summary>
	Texture2D nextPicture = null;
	/// <summary>
	/// Seconds since the pending load began; zero means LoadPicture has not yet been called for it.
	/// </summary>
	float nextTime = 0;

	float rot = 0;

	/// <summary>
	/// 1-based, matching the "Color-N" button names.
	/// </summary>
	int currentColor = 1;
	string mode = "draw";

	/// <summary>
	/// One ratio per thumbnail in creation order; CheckPictures reads entry i-1 for "Picture-i".
	/// </summary>
	List<float> pictureRatio = new List<float>();

	//draw pictures
	float CreatePicture(float py, Texture2D texture)
	{
		// Stacks a textured cube turned 180 degrees, a background-coloured back cube and a larger
		// border cube under an empty parent. It returns the vertical space used, which is the
		// height plus a 0.3 gap.
		GameObject thumbnail = new GameObject();
		thumbnail.transform.parent = pictureContainer.transform;
		GameObject pic = GameObject.CreatePrimitive (PrimitiveType.Cube);
		GameObject back = GameObject.CreatePrimitive (PrimitiveType.Cube);
		GameObject bar = GameObject.CreatePrimitive (PrimitiveType.Cube);

		float width = 1.85f;
		// For a 1024x768 texture the ratio is 0.75, the height is 1.3875 and the return value is
		// 1.6875.
		float ratio = (float)texture.height / (float)texture.width;
		float height = width * ratio;

		pic.transform.parent = thumbnail.transform;
		bar.transform.parent = thumbnail.transform;
		back.transform.parent = thumbnail.transform;

		pic.transform.localPosition = new Vector3 (0, 0, 0);
		pic.transform.localScale = new Vector3 (1, 1, 0.01f);
		pic.transform.localRotation= Quaternion.Euler(0,0,180);
		pic.GetComponent<Renderer>().material = solidMaterial;
		pic.GetComponent<Renderer>().material.mainTexture = texture;
		pic.name = "Picture";

		back.transform.localPosition = new Vector3 (0, 0, 0);
		back.transform.localScale = new Vector3 (1, 1, 0.01f);
		back.GetComponent<Renderer> ().material = solidMaterial;
		back.GetComponent<Renderer>().material.color = picture.backgroundColor;
		back.name = "Back";

		// The small z offset and 1.04 scale make the border show as a rim around the picture.
		bar.transform.localPosition = new Vector3(0, 0, 0.002f);
		bar.transform.localScale = new Vector3(1.04f, 1.04f, 0.01f);
		bar.GetComponent<Renderer>().material = borderMaterial;
		bar.GetComponent<Renderer>().material.color = picture.borderColor;
		bar.name = "Border";

		thumbnail.transform.position = new Vector3(-6.2f, 2.3f - py, -0.1f);
		// Children are unit-sized, so the parent's scale alone sets the thumbnail size.
		thumbnail.transform.localScale = new Vector3(width, height, 0.1f);
		pictureRatio.Add (ratio);
		// Count is read after Add, so the first thumbnail is "Picture-1", the name CheckPictures
		// looks up.
		thumbnail.name = "Picture-" + pictureRatio.Count;

		// CheckPictures raycasts against this parent collider, not the child cubes.
		thumbnail.AddComponent<BoxCollider> ();

		return height + 0.3f;
	}
	void SetPictures()
	{
		pictureContainer = new GameObject ();
		pictureContainer.name = "Pictures";
		pictureContainer.transform.parent = GameObject.Find ("Application").gameObject.transform;

		// y accumulates, so with the 1.6875 example above the second thumbnail sits at 2.3 -
		// 1.6875 = 0.6125.
		float y = 0;
		for (int i = 0; i < textures.Length; i++)
		{
			y += CreatePicture(y, textures[i]);
		}
	}

	//set button colors
	void SetColors()
	{
		for (int i=1; i<=8; i++)
		{
			GameObject button = GameObject.Find("Color-" + i);
			if (button != null && colors.Length >= i)
			{
				button.GetComponent<Renderer>().material.color = colors[i-1];
			}
		}
	}
	//set brush colors
	void SetBrushColors()
	{
		for (int i=1; i<=4; i++)
		{
			GameObject brush = GameObject.Find("Brush-" + i);
			if (brush != null)
			{
				// All four brush icons and the picture's brush colour take the selected palette
				// entry.
				if (colors.Length >= currentColor)
				{
					brush.GetComponent<Renderer>().material.color = colors[currentColor-1];
				}
				else
				{
					brush.GetComponent<Renderer>().material.color = Color.gray;
				}
			}
		}

		if (colors.Length >= currentColor)
		{
			picture.brushColor = colors[currentColor-1];
		}
		else
		{
			picture.brushColor = Color.gray;
		}
	}
	//set textures
	void SetModeMenuItems()
	{
		// Any mode other than "draw" highlights fill.
		if (mode == "draw")
		{
			draw.GetComponent<Renderer>().material.mainTexture = draw_over;
			fill.GetComponent<Renderer>().material.mainTexture = fill_normal;
		}
		else
		{
			draw.GetComponent<Renderer>().material.mainTexture = draw_normal;
			fill.GetComponent<Renderer>().material.mainTexture = fill_over;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Start needs these named objects to exist in the scene.
		pointer = GameObject.Find ("Pointer").gameObject;
		draw = GameObject.Find ("Draw").gameObject;
		fill = GameObject.Find ("Fill").gameObject;
		cube = GameObject.Find ("Cube").gameObject;

		SetColors ();
		SetPictures ();
		SetBrushColors ();
		
		// 22 is the size CheckBrushes gives Brush-3, so the initial highlight matches the brush
		// size.
		picture.brushSize = 22;
		GameObject.Find ("Brush-3").gameObject.GetComponent<Renderer>().material.mainTexture = brush_selected;
		mode = "draw";
		picture.type = CPKPicture.CPKColouringType.DRAW;
		SetModeMenuItems ();

		Cursor.visible = false;

		//if this iPad, android pad hide pointer
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			pointer.gameObject.SetActive(false);
		}	
	}

	//check clicks
	void CheckColors()
	{
		// The first hit returns, so overlapping buttons resolve to the lowest index.
		for (int i=1; i<=8; i++)
		{
			GameObject button = GameObject.Find("Color-" + i);
			RaycastHit hit;
			if (button != null && button.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				currentColor = i;
				SetBrushColors();
				return;
			}
		}
	}
	void CheckPictures()
	{
		// Only the first four thumbnails respond, however many textures there are.
		for (int i=1; i<=4; i++)
		{
			GameObject thumbnail = GameObject.Find("Picture-" + i);
			RaycastHit hit;
			if (thumbnail != null && thumbnail.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				GameObject frame = thumbnail.transform.FindChild("Picture").gameObject;
				// The chosen texture is only queued here; Update calls LoadPicture on a later
				// frame.
				nextPicture = frame.GetComponent<Renderer>().material.mainTexture as Texture2D;
				picture.transform.Find("Fill Layer 1").gameObject.SetActive (false);
				picture.transform.Find("Fill Layer 2").gameObject.SetActive(false);
				picture.transform.Find("Draw Layer").gameObject.SetActive(false);
				picture.transform.Find("Lines").gameObject.SetActive(false);
				// The picture is scaled to 9 units wide with height from the ratio, so a ratio of
				// 0.75 gives 6.75.
				picture.transform.localScale = new Vector3(9, 9 * pictureRatio[i-1], 1);
			}
		}
	}
	void CheckBrushes()
	{
		for (int i=1; i<=4; i++)
		{
			GameObject brush = GameObject.Find("Brush-" + i);
			RaycastHit hit;
			if (brush != null && brush.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				switch (i)
				{
					case 1:	picture.brushSize = 8; break;
					case 2:	picture.brushSize = 14; break;
					case 3:	picture.brushSize = 22; break;
					case 4:	picture.brushSize = 36; break;
				}

				for (int j=1; j<=4; j++)
				{
					brush = GameObject.Find("Brush-" + j);
					if (j==i)
					{
						brush.GetComponent<Renderer>().material.mainTexture = brush_selected;
					}
					else
					{
						brush.GetComponent<Renderer>().material.mainTexture = brush_normal;
					}
				}

				return;
			}
		}
	}
	/// <summary>
	/// Draw is tested first, so it wins if both buttons are hit.
	/// </summary>
	void CheckMode()
	{
		RaycastHit hit;
		if (draw.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
		{
			mode = "draw";
			picture.type = CPKPicture.CPKColouringType.DRAW;
			SetModeMenuItems();
		}
		else if (fill.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
		{
			mode = "fill";
			picture.type = CPKPicture.CPKColouringType.FILL;
			SetModeMenuItems();
		}
	}

	//put the current image to cube
	void CheckCubeImageTransfer()
	{
		RaycastHit hit;
		if (cube.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
		{
			// The cube's material takes the picture's current texture.
			cube.GetComponent<Renderer>().material.mainTexture = picture.texture;
		}
	}


	// Update is called once per frame
	void Update()
	{
		//load another picture
		if (nextPicture != null)
		{
			// LoadPicture runs only on the first frame of a pending load; later frames just poll
			// picture.loaded.
			if (nextTime == 0)
			{
				picture.LoadPicture (nextPicture);
			}
			nextTime += Time.deltaTime;
			if (picture.loaded)
			{
				// These lines restore the layers hidden in CheckPictures, and clearing nextPicture
				// and nextTime re-enables click handling.
				picture.transform.Find("Fill Layer 1").gameObject.active = true;
				picture.transform.Find("Fill Layer 2").gameObject.active = true;
				picture.transform.Find("Draw Layer").gameObject.active = true;
				picture.transform.Find("Lines").gameObject.active = true;
				nextPicture = null;
				nextTime = 0;
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			// All five checks run on one click, in this order.
			CheckColors ();
			CheckBrushes ();
			CheckMode ();
			CheckPictures ();
			CheckCubeImageTransfer();
		}

		// The cube turns 45 degrees per second on all three axes.
		rot += Time.deltaTime * 45;
		cube.transform.rotation = Quaternion.Euler (new Vector3(rot, rot, rot));
		

		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
		{
			// Viewport coordinates 0..1 are shifted to -0.5..0.5 and scaled to 15.3 by 11.4 units,
			// so the screen centre maps to (0, -0.05, -0.1).
			Vector3 vec = Camera.main.ScreenToViewportPoint(Input.mousePosition) + new Vector3(-0.5f, -0.5f, 0);
			pointer.transform.position =  new Vector3(vec.x * 15.3f, vec.y * 11.4f, -0.1f) + new Vector3(0, -0.05f, 0);			
		}
	}
}
