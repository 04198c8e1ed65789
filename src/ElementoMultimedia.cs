/*
 * Drives one draggable thumbnail for a saved capture on a multimedia page. It shows the capture
 * type (camera or video) and its scene by enabling one child Image under each icon root, and it
 * keeps the capture sprite and its two file paths. A drop over an object named "Papelera" or
 * "Facebook" raises OnDeleteElement or OnFbElement with idElement, which the parent page and the
 * page controller handle. A plain tap instead writes the element's state into AppManager.Manager
 * and changes scene. The drag handlers share initPos, dragged and dropPaperbin with
 * PointerUpElement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ElementoMultimedia : MonoBehaviour
{
    // Eventos
    public event Action<int> OnDeleteElement;
    /// <summary>
    /// Carries the capture Image so the subscriber can share its sprite.
    /// </summary>
    public event Action<int, Image> OnFbElement;

    // Elemento multimedia
    [Header("Elemento"), SerializeField]
    public int idElement;

    // Icono Camara / Video
    [Header("Icono Camara/Video"), SerializeField]
    public GameObject rootCamVid;

    public IconoCamaraVideo iconCamVid;
    /// <summary>
    /// The numeric value of iconCamVid indexes the Images under rootCamVid, so their order must
    /// follow this enum: Camara 0, Video 1.
    /// </summary>
    public enum IconoCamaraVideo { Camara, Video };

    // Icono Escenas
    [Header("Icono Escenas"), SerializeField]
    public GameObject rootScene;

    public IconoEscena iconScene;
    /// <summary>
    /// Values 0 to 5 index the Images under rootScene in this order; Versionar1 to Versionar4 also
    /// show the cartel.
    /// </summary>
    public enum IconoEscena { Cuento, Cancion, Versionar1, Versionar2, Versionar3, Versionar4 };

    // Icono Cartelera
    [Header("Icono Cartelera"), SerializeField]
    public GameObject cartel;
    /// <summary>
    /// Makes sure the session name is appended to the cartel text only once, even when
    /// ActiveIconScene runs again, for example from Start after SetIconScene.
    /// </summary>
    bool cartelChange;

    // Imagen captura
    [Header("Imagen Captura"), SerializeField]
    public Image imageCapture;
    public CameraImagePicker cameraPicker;
    /// <summary>
    /// The full-size path is handed to the next scene as pathImaElem; DeleteImageCapture removes
    /// both files.
    /// </summary>
    private string pathImageCapture;
    private string pathImageCaptureMini;

    // Escenas del boton
    [Header("Escena boton")]
    public string sceneName;
    // Escenas video
    public string sceneNameVideoCuento;
    public string sceneNameVideoCancion;
    public string sceneNameVideoV1;
    public string sceneNameVideoV2;
    public string sceneNameVideoV4;

    // Propiedades Drag & Drop Elemento
    [Header("Drag & Drop")]
    private BoxCollider2D boxCollider;
    /// <summary>
    /// dragged is true between BeginDragElement and EndDragElement; dropPaperbin records a drop on
    /// the bin, which stops the element from snapping back or opening its scene.
    /// </summary>
    bool dropPaperbin, dragged;
    private Vector3 initPos = new Vector3();

    // Eventos
    private void FireOnDeleteElement()
    {
        if (OnDeleteElement != null)
            OnDeleteElement(idElement);
    }

    private void FireOnFbElement()
    {
        Debug.Log("Evento fb del elemento");
        if (OnFbElement != null)
            OnFbElement(idElement, imageCapture);
    }

    // Propiedades y metodos del elemento
    void Start()
    {
        // Reapplies the icons from the enum values, which may already have been set by
        // SetIconScene or SetIconCameraVideo before Start.
        ActiveIconCameraVideo();
        ActiveIconScene();

        boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
    }

    public void SceneView()
    {
        // Fills AppManager before the scene change so the loaded scene can read which element,
        // image and edit mode to use.
        AppManager.Manager.curIdElem = idElement;
        AppManager.Manager.sceneEdit = SceneViewEdit();
        AppManager.Manager.loadFromVideo = (iconCamVid == IconoCamaraVideo.Video) ? true : false;
        AppManager.Manager.nameSceneEdit = iconScene.ToString();
        AppManager.Manager.useVideo = SceneViewTypeCap();
        AppManager.Manager.pathImaElem = pathImageCapture;
        // Needs a PaginaMultimedia ancestor; its idPag lets the multimedia screen reopen the same
        // page later.
        AppManager.Manager.pageEditReturn = GetComponentInParent<PaginaMultimedia>().idPag;

        // Only video captures pick a per-scene video scene, and Versionar3 has no video field. For
        // example, Video with Cancion loads sceneNameVideoCancion, while Video with Versionar3, or
        // any camera capture, loads sceneName.
        if (AppManager.Manager.loadFromVideo && iconScene == IconoEscena.Cuento)
            AppManager.Manager.ChangeScene(sceneNameVideoCuento);
        else if (AppManager.Manager.loadFromVideo && iconScene == IconoEscena.Cancion)
            AppManager.Manager.ChangeScene(sceneNameVideoCancion);
        else if (AppManager.Manager.loadFromVideo && iconScene == IconoEscena.Versionar1)
            AppManager.Manager.ChangeScene(sceneNameVideoV1);
        else if (AppManager.Manager.loadFromVideo && iconScene == IconoEscena.Versionar2)
            AppManager.Manager.ChangeScene(sceneNameVideoV2);
        else if (AppManager.Manager.loadFromVideo && iconScene == IconoEscena.Versionar4)
            AppManager.Manager.ChangeScene(sceneNameVideoV4);
        else
            AppManager.Manager.ChangeScene(sceneName);
    }

    /// <summary>
    /// True only for the four Versionar scenes.
    /// </summary>
    bool SceneViewEdit()
    {
        if (iconScene == IconoEscena.Versionar1 ||
            iconScene == IconoEscena.Versionar2 ||
            iconScene == IconoEscena.Versionar3 ||
            iconScene == IconoEscena.Versionar4)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Gives the same result as loadFromVideo: true only for Video.
    /// </summary>
    bool SceneViewTypeCap()
    {
        if (iconCamVid == IconoCamaraVideo.Camara)
            return false;
        else
            return true;
    }

    #region Funciones Icono Camara/Video
    public void SetIconCameraVideo(int icon)
    {
        // 0 maps to Camara, 1 to Video, and any other value falls back to Camara.
        switch (icon)
        {
            case 0:
                iconCamVid = IconoCamaraVideo.Camara;
                ActiveIconCameraVideo();
                break;
            case 1:
                iconCamVid = IconoCamaraVideo.Video;
                ActiveIconCameraVideo();
                break;
            default:
                iconCamVid = IconoCamaraVideo.Camara;
                ActiveIconCameraVideo();
                break;
        }
    }

    private void ActiveIconCameraVideo()
    {
        if (rootCamVid != null)
        {
            // GetComponentsInChildren also returns an Image on rootCamVid itself. Every Image is
            // hidden, then only the one at the enum index is shown, so the array needs more
            // entries than that index.
            Image[] icons = rootCamVid.GetComponentsInChildren<Image>();
            int i = (int)iconCamVid;

            foreach (Image myImage in icons)
            {
                myImage.enabled = false;
            }

            icons[i].enabled = true;
        }
    }
    #endregion

    #region Funciones Icono Escena
    public void SetIconScene(int icon)
    {
        // Uses the same numbering as the enum; any unknown value becomes Cuento.
        switch (icon)
        {
            case 0:
                iconScene = IconoEscena.Cuento;
                break;
            case 1:
                iconScene = IconoEscena.Cancion;
                break;
            case 2:
                iconScene = IconoEscena.Versionar1;
                break;
            case 3:
                iconScene = IconoEscena.Versionar2;
                break;
            case 4:
                iconScene = IconoEscena.Versionar3;
                break;
            case 5:
                iconScene = IconoEscena.Versionar4;
                break;
            default:
                iconScene = IconoEscena.Cuento;
                break;
        }

        ActiveIconScene();
    }

    private void ActiveIconScene()
    {
        if (rootScene != null)
        {
            Image[] icons = rootScene.GetComponentsInChildren<Image>();
            int i = (int)iconScene;

            foreach (Image myImage in icons)
            {
                myImage.enabled = false;
            }

            icons[i].enabled = true;

            // Shows the cartel for the Versionar scenes and hides it for Cuento and Cancion.
            if (iconScene == IconoEscena.Versionar1 ||
                iconScene == IconoEscena.Versionar2 ||
                iconScene == IconoEscena.Versionar3 ||
                iconScene == IconoEscena.Versionar4)
            {
                cartel.SetActive(true);

                if (!cartelChange)
                {
                    Text curCartel = cartel.GetComponentInChildren<Text>();
                    // Appends the current session name to the existing cartel text.
                    curCartel.text += Artista.Manager.nameSession;
                    cartelChange = true;
                }
            }
            else
            {
                cartel.SetActive(false);
            }
        }
    }
    #endregion

    #region Funciones Imagen Captura
    /// <summary>
    /// Replaces only the sprite and keeps both stored paths.
    /// </summary>
    public void SetImage(Sprite s)
    {
        imageCapture.sprite = s;
    }

    public void SetImage(Sprite s, string path, string pathMini)
    {
        pathImageCapture = path;
        pathImageCaptureMini = pathMini;

        imageCapture.sprite = s;
    }

    public IEnumerator DeleteImageCapture()
    {
        // Deletes the full image, then the mini image, waiting for each deletion to finish.
        yield return StartCoroutine(cameraPicker.DeleteImage(pathImageCapture));
        yield return StartCoroutine(cameraPicker.DeleteImage(pathImageCaptureMini));
    }
    #endregion

    #region Funciones Drag & Drop
    public void BeginDragElement()
    {
        // Remembers the start position so a drop that is not on the bin can restore it.
        initPos = transform.localPosition;
        dragged = true;
        dropPaperbin = false;
    }

    public void DragElement()
    {
        // Converts the mouse position from screen pixels to a local offset from the screen centre.
        // For example, on a 1920x1080 screen the mouse at (960,540) gives (0,0,0), and at
        // (1000,600) gives (40,60,0).
        transform.localPosition = new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2, 0);
    }

    public void EndDragElement()
    {
        // The area covers this element's own collider too, so more than one hit means another
        // collider lies under the drop.
        Collider2D[] elements = Physics2D.OverlapAreaAll(boxCollider.bounds.min, boxCollider.bounds.max);

        if (elements.Length > 1)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                // Matches on the exact GameObject name.
                if (elements[i].name.Equals("Papelera"))
                {
                    dropPaperbin = true;
                    FireOnDeleteElement();
                }
                if (elements[i].name.Equals("Facebook"))
                {
                    FireOnFbElement();
                }
            }
        }

        // A drop on Facebook, or anywhere other than the bin, returns the element to initPos.
        if (dragged && !dropPaperbin)
        {
            transform.localPosition = initPos;
        }

        dragged = false;
    }
    #endregion

    /// <summary>
    /// Opens the scene only when no drag is in progress and the element was not dropped on the bin.
    /// </summary>
    public void PointerUpElement()
    {
        if (!dragged && !dropPaperbin)
            SceneView();
    }
}
