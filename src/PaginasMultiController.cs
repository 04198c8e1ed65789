using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class PaginasMultiController : MonoBehaviour
{
    #region Paginas y elementos del controlador
    // Propiedades de la pagina multimedia
    [Header("Paginas")]
    public GameObject rootPagesMulti;
    public GameObject prefabPageMulti;
    public Vector3 pagePosition;
    private int initPage;
    private int numPage;
    private int curPage;

    public List<PaginaMultimedia> pagesMulti = new List<PaginaMultimedia>();

    // Propiedades de los elementos multimedia
    [Header("Elementos multimedia")]
    public GameObject prefabElemMulti;
    public int numElems;

    // CameraPicker
    public CameraImagePicker cameraPicker;

    // Botones siguiente / previo página
    [Header("Botones avanzar/retorceder")]
    public GameObject buttonPrevious;
    public GameObject buttonNext;

    // XML
    [Header("XML")]
    public TextAsset xmlTextAsset;
    public string fileName;
    XmlDocument xmlDoc = null;
    XmlElement elemRoot = null;
    XmlNodeList nodeCurUser;

    // Grabado de audio
    [Header("Grabacion audio")]
    public AudioRecordingController audioCont;

    // Facebook
    [Header("Facebook")]
    public FacebookController fbCont;
    #endregion

    // Elementos Multimedia
    public List<ElementoMultimedia> elemsMulti = new List<ElementoMultimedia>();

    static Dictionary<string, int> rx;
    static Dictionary<string, int> ry;

    #region Suscripcion a eventos elementos multimedia
    private bool subsEventSuccess;

    private void SubscribeElemMulti()
    {
        for (int i = 0; i < elemsMulti.Count; i++)
        {
            elemsMulti[i].OnFbElement += HandleOnFbElement;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < elemsMulti.Count; i++)
        {
            elemsMulti[i].OnFbElement -= HandleOnFbElement;
        }
    }

    private void HandleOnFbElement(int idElement, Image imgElement)
    {
        fbCont.SetImageShare(imgElement);
    }
    #endregion

    #region Metodos de Unity
    // Configuracion Pagina y numero de Elementos
    void Awake()
    {
        InitPagesMulti();

        LoadXMLFromAssets();
        StartCoroutine(LoadUserDataMulti());
    }

    // Configura las paginas
    void Start()
    {
        DisableButtonsPrevNext();

        numPage = pagesMulti.Count;
        curPage = AppManager.Manager.pageEditReturn;
        UpdatePagesMulti(curPage);

        EnableButtonsPrevNext();

        AppManager.Manager.loadFromVideo = false;
    }
    #endregion

    #region Metodos manegar Paginas Multi
    // Inicia las paginas Multimedia
    private void InitPagesMulti()
    {
        PaginaMultimedia[] pagesMultiAux = rootPagesMulti.GetComponentsInChildren<PaginaMultimedia>();

        for (int i = 0; i < pagesMultiAux.Length; i++)
        {
            pagesMulti.Add(pagesMultiAux[i]);
            pagesMulti[i].idPag = i;
        }
    }

    private void AddPageMulti()
    {
        GameObject newPage = Instantiate(prefabPageMulti, pagePosition, Quaternion.identity);
        newPage.name = "Pagina " + pagesMulti.Count.ToString();
        newPage.transform.SetParent(rootPagesMulti.transform, false);
        pagesMulti.Add(newPage.GetComponent<PaginaMultimedia>());
    }

    private void UpdatePagesMulti(int pageEnable)
    {
        if (pagesMulti != null)
        {
            for (int i = 0; i < pagesMulti.Count; i++)
            {
                if (i == pageEnable)
                    pagesMulti[i].gameObject.SetActive(true);
                else
                    pagesMulti[i].gameObject.SetActive(false);
            }
        }
    }

    public void PreviuosPage()
    {
        curPage--;
        UpdatePagesMulti(curPage);
        EnableButtonsPrevNext();
    }

    public void NextPage()
    {
        curPage++;
        UpdatePagesMulti(curPage);
        EnableButtonsPrevNext();
    }
    #endregion

    #region Interfaz
    private void EnableButtonsPrevNext()
    {
        if (numPage > 1)
        {
            if (curPage == initPage)
            {
                buttonNext.SetActive(true);
                buttonPrevious.SetActive(false);
            }
            else if (curPage == numPage - 1)
            {
                buttonNext.SetActive(false);
                buttonPrevious.SetActive(true);
            }
            else
            {
                buttonNext.SetActive(true);
                buttonPrevious.SetActive(true);
            }
        }
    }

    private void DisableButtonsPrevNext()
    {
        if (buttonPrevious != null)
        {
            buttonPrevious.SetActive(false);
        }

        if (buttonNext != null)
        {
            buttonNext.SetActive(false);
        }
    }
    #endregion

    #region Lectura / Escritura XML
    private void LoadXMLFromAssets()
    {
        // Carga el archivo
        xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;

        if (File.Exists(XMLGetPath() + ".xml"))
        {
            xmlDoc.LoadXml(File.ReadAllText(XMLGetPath() + ".xml"));
        }
        else
        {
            xmlTextAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
            xmlDoc.LoadXml(xmlTextAsset.text);
        }

        elemRoot = xmlDoc.DocumentElement;
    }

    private string XMLGetPath()
    {
#if UNITY_EDITOR
        return Application.persistentDataPath + fileName;
#elif UNITY_ANDROID
        return Application.persistentDataPath + fileName;
#elif UNITY_IPHONE
        return GetiPhoneDocumentsPath() +"/"+ fileName;
#else
        return Application.dataPath + fileName;
#endif
    }

    private string GetiPhoneDocumentsPath()
    {
        // strip out the Application name and "Documents" to create the app path
        string appPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);

        // then remove "Application" from the string and append the name to the path
        appPath = appPath.Substring(0, appPath.LastIndexOf('/'));
        return appPath + "/Documents";
    }

    private IEnumerator LoadUserDataMulti()
    {
        bool userExist = false;
        int dataIDCap = 0;
        string dataPathCapture = string.Empty;
        string dataPathCaptureMini = string.Empty;

        XmlNodeList usersList = xmlDoc.GetElementsByTagName("user");

        // Selecciona el usurio actual en el XML si existe o no
        foreach (XmlNode userInfo in usersList)
        {
            if (userInfo.Attributes["id"].Value == Artista.Manager.idSession.ToString())
            {
                userExist = true;
                nodeCurUser = userInfo.ChildNodes;
                break;
            }
        }

        if (userExist)
        {
            foreach (XmlNode userInfo in nodeCurUser)
            {
                // Obtener numero de capturas en XML
                if (userInfo.Name == "numCapturas")
                {
                    numElems = Convert.ToInt32(userInfo.InnerText);
                }

                // Obtener id captura
                if (userInfo.Name == "idCaptura")
                {
                    dataIDCap = Convert.ToInt32(userInfo.Attributes["id"].Value);

                    XmlNodeList sceneNode = userInfo.ChildNodes;
                    
                    foreach (XmlNode sceneInfo in sceneNode)
                    {
                        if (sceneInfo.Name == "escena")
                        {
                            string dataScene = sceneInfo.Attributes["name"].Value;
                            string dataTypeCapture = sceneInfo.Attributes["tipoCapture"].Value;

                            XmlNodeList sceneChilds = sceneInfo.ChildNodes;

                            foreach (XmlNode sceneChildsInfo in sceneChilds)
                            {
                                if (sceneChildsInfo.Name == "pathCaptura")
                                {
                                    dataPathCapture = sceneChildsInfo.InnerText;
                                }

                                if (sceneChildsInfo.Name == "pathCapturaMini")
                                {
                                    dataPathCaptureMini = sceneChildsInfo.InnerText;
                                }
                            }

                            yield return StartCoroutine(InstanciarElemento(dataIDCap, dataScene, dataTypeCapture, dataPathCapture, dataPathCaptureMini));
                        }
                    }
                }
            }

            foreach (PaginaMultimedia p in pagesMulti)
            {
                p.SubscribeElement();
            }

            SubscribeElemMulti();
        }
    }

    private IEnumerator InstanciarElemento(int idCap, string scene, string type, string pathCap, string pathCapMini)
    {
        GameObject newElem = Instantiate(prefabElemMulti, new Vector3(0, 0, 0), Quaternion.identity);
        ElementoMultimedia newElemScript = newElem.GetComponent<ElementoMultimedia>();
        newElemScript.idElement = idCap;
        newElemScript.SetIconScene(ParseScene(scene));
        newElemScript.SetIconCameraVideo(ParseTypeCapture(type));
        newElemScript.SetImage(cameraPicker.LoadImageToSprite(pathCapMini), pathCap, pathCapMini);

        if (!pagesMulti.Last().pageFull)
        {
            pagesMulti.Last().AddElement(newElem);
        }
        else
        {
            GameObject newPage = Instantiate(prefabPageMulti, new Vector3(0, 0, 0), Quaternion.identity);
            newPage.name = "Pagina Multimedia " + (numPage + 1);
            newPage.transform.SetParent(rootPagesMulti.transform, false);
            PaginaMultimedia newPageScript = newPage.GetComponent<PaginaMultimedia>();
            newPageScript.idPag = numPage;
            pagesMulti.Add(newPageScript);
            numPage = pagesMulti.Count;

            UpdatePagesMulti(curPage);
            EnableButtonsPrevNext();

            pagesMulti.Last().AddElement(newElem);
        }

        elemsMulti.Add(newElemScript);

        yield return new WaitForEndOfFrame();
    }

    public IEnumerator DeleteElementXML(int idCap)
    {
        bool userExist = false;
        int numCap = 0;
        string sceneName = string.Empty;

        XmlNode nodeCurUserDelete = null;
        XmlNodeList sceneNode = null;
        XmlNodeList childsSceneNode = null;
        XmlNodeList objectsNode = null;

        XmlNodeList usersList = xmlDoc.GetElementsByTagName("user");

        // Selecciona el usurio actual en el XML si existe o no
        foreach (XmlNode userInfo in usersList)
        {
            if (userInfo.Attributes["id"].Value == Artista.Manager.idSession.ToString())
            {
                userExist = true;
                nodeCurUserDelete = userInfo;
                nodeCurUser = userInfo.ChildNodes;
                break;
            }
        }

        if (userExist)
        {
            foreach (XmlNode userChildsInfo in nodeCurUser)
            {
                // Obtener numero de capturas en XML
                if (userChildsInfo.Name == "numCapturas")
                {
                    numCap = Convert.ToInt32(userChildsInfo.InnerText);
                    userChildsInfo.InnerText = (numCap - 1).ToString();
                }

                if (userChildsInfo.Name == "idCaptura" && userChildsInfo.Attributes["id"].Value == idCap.ToString())
                {
                    sceneNode = userChildsInfo.ChildNodes;

                    foreach (XmlNode sceneInfo in sceneNode)
                    {
                        if (sceneInfo.Name == "escena")
                        {
                            sceneName = sceneInfo.Attributes["name"].Value;

                            childsSceneNode = sceneInfo.ChildNodes;

                            foreach (XmlNode childsSceneInfo in childsSceneNode)
                            {
                                if (childsSceneInfo.Name == "pathAudio")
                                {
                                    audioCont.CallDeleteAudio(childsSceneInfo.InnerText);
                                }

                                if (childsSceneInfo.Name == "object")
                                {
                                    objectsNode = childsSceneInfo.ChildNodes;

                                    foreach (XmlNode objectsInfo in objectsNode)
                                    {
                                        if (objectsInfo.Name == "pathPrefabPainted")
                                        {
                                            yield return StartCoroutine(cameraPicker.DeleteImage(objectsInfo.InnerText));
                                        }
                                    }
                                }

                                if (childsSceneInfo.Name == "pathTexture")
                                {
                                    yield return StartCoroutine(cameraPicker.DeleteImage(childsSceneInfo.InnerText));
                                }

                                if (childsSceneInfo.Name == "pathBackground")
                                {
                                    yield return StartCoroutine(cameraPicker.DeleteImage(childsSceneInfo.InnerText));
                                }
                            }
                        }
                    }

                    nodeCurUserDelete.RemoveChild(userChildsInfo);
                    break;
                }
            }
        }

        xmlDoc.Save(XMLGetPath() + ".xml");
        yield return new WaitForEndOfFrame();
    }

    private int ParseScene(string scene)
    {
        int i = 0;

        switch (scene)
        {
            case "Cuento":
                i = 0;
                break;
            case "Cancion":
                i = 1;
                break;
            case "Versionar1":
                i = 2;
                break;
            case "Versionar2":
                i = 3;
                break;
            case "Versionar3":
                i = 4;
                break;
            case "Versionar4":
                i = 5;
                break;
        }

        return i;
    }

    private int ParseTypeCapture(string type)
    {
        int i = 0;

        switch (type)
        {
            case "Camara":
                i = 0;
                break;
            case "Video":
                i = 1;
                break;
        }

        return i;
    }
    #endregion
}
