/*
 * Each physics step, shows the bin's images[1] while something overlaps its BoxCollider2D and
 * images[0] otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PapeleraMultimedia : MonoBehaviour
{
    [Header("Imagenes")]
    public Sprite[] images;
    Image paperbin;
    private BoxCollider2D boxCollider;

    void Start()
    {
        // Draws the bin above its siblings.
        this.gameObject.transform.SetAsLastSibling();

        paperbin = GetComponent<Image>();
        boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        DeleteElementMulti();
    }

    private void DeleteElementMulti()
    {
        // Its own collider counts as one hit, so more than one hit means an element is over the
        // bin.
        Collider2D[] elements = Physics2D.OverlapAreaAll(boxCollider.bounds.min, boxCollider.bounds.max);
        if (elements.Length > 1)
        {
            paperbin.sprite = images[1];
        }
        else
        {
            paperbin.sprite = images[0];
        }
    }
}
