/*
 * Holds up to maxElems elements on one page and sets pageFull from the child count.
 * PaginasMultiController adds elements through AddElement and then calls SubscribeElement, so a
 * delete event from an element starts DeleteElement. That coroutine deletes the capture files,
 * destroys the element, recounts, then removes the XML entry through the controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PaginaMultimedia : MonoBehaviour
{
    private PaginasMultiController pagContr;

    // Propiedades de las paginas multimedia
    [Header("Pagina")]
    public int idPag;
    private int numElems;
    /// <summary>
    /// Page capacity; reaching it marks the page full.
    /// </summary>
    private int maxElems = 9;
    public bool pageFull;

    // Propiedades de los elementos multimedia dentro de una pagina
    [Header("Elementos")]
    public List<ElementoMultimedia> elems = new List<ElementoMultimedia>();

    public void SubscribeElement()
    {
        for (int i = 0; i < elems.Count; i++)
        {
            elems[i].OnDeleteElement += HandleOnDeleteElement;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < elems.Count; i++)
        {
            elems[i].OnDeleteElement -= HandleOnDeleteElement;
        }
    }

    private void HandleOnDeleteElement(int idElement)
    {
        StartCoroutine(DeleteElement(idElement));
    }

    // Configuracion de la página
    void Start()
    {
        if (GetComponentInParent<PaginasMultiController>() != null)
        {
            pagContr = GetComponentInParent<PaginasMultiController>();
        }
        
        UpdateNumElems();
    }

    private void UpdateNumElems()
    {
        // Counts every child of the transform, not just the elems list. For example, 8 children
        // leave the page open, 9 mark it full, and 10 also log an error.
        numElems = transform.childCount;

        if (numElems <= maxElems)
        {
            if (numElems < maxElems)
            {
                pageFull = false;
            }
            else
            {
                pageFull = true;
            }
        }
        else
        {
            pageFull = true;
            Debug.LogError("El numero de elemtos multimedia (" + numElems + ") en esta pagina es superior al permitido (" + maxElems + ")");
        }
    }    

    public bool AddElement(GameObject prefabElement)
    {
        if (!pageFull)
        {
			prefabElement.name = "Elemento " + prefabElement.GetComponent<ElementoMultimedia>().idElement.ToString();
			// Passing false keeps the prefab's local layout under the page instead of its world
			// position.
			prefabElement.transform.SetParent(this.gameObject.transform, false);
			elems.Add(prefabElement.GetComponent<ElementoMultimedia>());

			UpdateNumElems();
            return true;
        }
        else
            return false;
    }

    public IEnumerator DeleteElement(int id)
    {
        ElementoMultimedia elemAux = null;
        bool delete = false;

        foreach (ElementoMultimedia e in elems)
        {
            // No break here, so if ids repeat, the last match is removed.
            if (e.idElement == id)
            {
                elemAux = e;
                delete = true;
            }
        }

        if (delete)
        {
            yield return StartCoroutine(elemAux.DeleteImageCapture());

            elems.Remove(elemAux);
            // Immediate destruction makes the following childCount already exclude this element.
            DestroyImmediate(elemAux.gameObject);

            UpdateNumElems();

            // pagContr is set in Start only when a PaginasMultiController is an ancestor.
            yield return StartCoroutine(pagContr.DeleteElementXML(id));
        }
    }
}
