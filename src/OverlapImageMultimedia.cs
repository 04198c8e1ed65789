/*
 * Each physics step, shows images[1] while this object's BoxCollider2D overlaps another collider
 * and images[0] otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlapImageMultimedia : MonoBehaviour
{
    [Header("Imagenes")]
    public Sprite[] images;
    Image curIma;
    private BoxCollider2D boxCollider;

    void Start()
    {
        // Moves the object last among its siblings so it draws above them.
        this.gameObject.transform.SetAsLastSibling();

        curIma = GetComponent<Image>();
        boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        OverlapMulti();
    }

    private void OverlapMulti()
    {
        // Its own collider falls inside the area, hence the check for more than one hit.
        Collider2D[] elements = Physics2D.OverlapAreaAll(boxCollider.bounds.min, boxCollider.bounds.max);

        if (elements.Length > 1)
        {
            curIma.sprite = images[1];
        }
        else
        {
            curIma.sprite = images[0];
        }
    }
}
