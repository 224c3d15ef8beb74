// Stand-in for the ScrollSnapRect script (not the real one): only what the game calls.
// A horizontal ScrollRect whose content children are pages; Start snaps to startingPage.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour
{
    public int startingPage;

    public int CurrentPage { get; private set; }

    public void Start()
    {
        RectTransform content = GetComponent<ScrollRect>().content;
        if (content == null || content.childCount == 0) return;
        CurrentPage = Mathf.Clamp(startingPage, 0, content.childCount - 1);
        float offset = content.GetChild(CurrentPage).localPosition.x - content.GetChild(0).localPosition.x;
        content.anchoredPosition = new Vector2(-offset, content.anchoredPosition.y);
    }
}
