using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a ScrollRect so that an item of its content is centred in the view.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectEnsureVisible : MonoBehaviour
{
    private ScrollRect scrollRect;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Moves the content by the distance between the item's centre and the centre of the view
    /// (the content's parent), only along the axes the ScrollRect scrolls.
    /// </summary>
    public void CenterOnItem(RectTransform target)
    {
        RectTransform content = scrollRect.content;
        RectTransform view = content.parent.GetComponent<RectTransform>();
        Vector2 itemCenter = view.InverseTransformPoint(target.TransformPoint(target.rect.center));
        Vector2 shift = view.rect.center - itemCenter;
        if (!scrollRect.horizontal)
        {
            shift.x = 0;
        }
        if (!scrollRect.vertical)
        {
            shift.y = 0;
        }
        scrollRect.StopMovement();
        content.anchoredPosition += shift;
    }
}
