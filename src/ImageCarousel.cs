/*
 * Runs a swipeable, looping strip of the child images with a row of indicator dots. Start creates
 * one dot per child under the parent. When not dragging, Update eases the shared Offset toward the
 * active image, wraps each image's position, advances ActiveImage every SwitchDelay seconds and
 * recolors the dots when it changes. OnDrag moves Offset with the pointer, picks the nearest image
 * and resets the auto-switch timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageCarousel : MonoBehaviour, IDragHandler, IEndDragHandler
{
	public float ImageGap;
	public float DotGap;
	public float Offset;
	public Image DotPrefab;
	Image[] Dots;
	public int ActiveImage;
	Transform[] Images;
	public Color[] DotColors;
	public int LastActiveImage = -1;
	public bool Dragging;
	public float SwitchTime;
	public float SwitchDelay;

	void Start () 
	{
		int ImageCount = transform.childCount;
		Images = new Transform[ImageCount];
		Dots = new Image[ImageCount];
		RectTransform Rect = (RectTransform)transform;
		// X is the midpoint of the left and right offsets and serves as the center of the dot row.
		float X = (Rect.offsetMin.x + Rect.offsetMax.x) / 2;

		for (int i = 0; i < ImageCount; i++)
		{
			Images[i] = transform.GetChild(i);
			
			// Dots sit DotGap apart around X along the bottom offset; with 4 images they land at
			// X-2, X-1, X and X+1 times DotGap.
			Vector3 Position = new Vector3(X + (i - 0.5f * ImageCount) * DotGap, Rect.offsetMin.y, 0);
			
			Dots[i] = Instantiate(DotPrefab, Position, Quaternion.identity);
			Dots[i].transform.SetParent(transform.parent, true);
			Dots[i].transform.localPosition = Position;
			Dots[i].color = DotColors[0];
		}
	}
	
	void Update () 
	{
		// Each frame, Offset moves 8*deltaTime of the way to a target. The target is normally
		// Images.Length - ActiveImage (4 images, image 2 gives 2). Image 0 targets 0 instead of 4
		// while Offset is at most 1.5, and image 1 targets -1 instead of 3 while Offset is at most
		// 0.5, so the strip crosses the wrap point the short way.
		if (!Dragging) Offset += (8 * Time.deltaTime) * ((((ActiveImage == 0) && (Offset <= 1.5f)) ? 0 : ((ActiveImage == 1) && (Offset <= 0.5f)) ? -1 : Images.Length - ActiveImage) - Offset);

		for (int i = 0; i < Images.Length; i++)
		{
			// The loops below wrap Pos into the range -1 to Length-1, so each image appears once
			// and the slot left of center stays filled.
			float Pos = i + Offset;
			while (Pos >= Images.Length - 1) Pos -= Images.Length;
			while (Pos < -1) Pos += Images.Length;
			Images[i].localPosition = new Vector3(Pos * ImageGap, 0, 0);
		}
		
		// Keeps Offset between 0 and Length, so it does not grow without bound over many loops.
		if (Offset > Images.Length) Offset -= Images.Length;
		else if (Offset < 0) Offset += Images.Length;
		
		if (SwitchTime >= SwitchDelay)
		{
			ActiveImage = (ActiveImage + 1) % Images.Length;
			SwitchTime -= SwitchDelay;
		}
		
		// Dots are recolored only when the active image changed since the last frame;
		// LastActiveImage starts at -1, so the first frame always colors them.
		if (LastActiveImage != ActiveImage)
		{
			foreach (Image Dot in Dots) Dot.color = DotColors[0];
			Dots[ActiveImage].color = DotColors[1];
		}
		
		SwitchTime += Time.deltaTime;
		LastActiveImage = ActiveImage;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Offset += eventData.delta.x / ImageGap;
		// Rounds to the slot under the center; e.g. 4 images with Offset 1.4 give (4-1)%4 = 3, and
		// Offset 6 gives -2, which the loop lifts to 2.
		ActiveImage = (Images.Length - Mathf.RoundToInt(Offset)) % Images.Length;
		while (ActiveImage < 0) ActiveImage += Images.Length;
		Dragging = true;
		// Resetting the timer holds off the automatic advance for a full SwitchDelay after the
		// last drag movement.
		SwitchTime = 0;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		Dragging = false;
	}
}
