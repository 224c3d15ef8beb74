/*
 * One cell in the customization grid, showing an item's model under _modelParent. Awake records
 * the parent's default transform, and SetItem places each item relative to it. SetLocked and
 * SetEmpty hide the model and show the matching icon. Clicks go out through OnClickedEntry, which
 * fires only while an item is set, and OnColorClicked. If the item matches the asset data's
 * highlighted item, ScaleUp makes the cell pulse, and that highlight is cleared once it has been
 * used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemViewEntry : MonoBehaviour
{
	[SerializeField]
	private Button _button;

	[SerializeField]
	private GameObject _selectionMarker;

	[SerializeField]
	private Button _colorWheel;

	[SerializeField]
	private Image _lockedIcon;

	[SerializeField]
	private Image _emptyIcon;

	[SerializeField]
	private Transform _modelParent;

	public Action<ItemViewEntry> OnClickedEntry;

	public Action<ItemViewEntry> OnColorClicked;

	private CharacterCustomizationItem _currentItem;

	private Vector3 _defaultModelPosition;

	private Quaternion _defaultModelRotation;

	private Vector3 _defaultModelScale;

	public CharacterCustomizationItem CurrentItem
	{
		get { return _currentItem; }
	}

	private void Awake()
	{
		_button.onClick.AddListener(HandleClick);
		_colorWheel.onClick.AddListener(HandleColorClick);
		// These defaults are captured once, so each item's scale and offset start from them
		// instead of building on the previous item's values.
		_defaultModelPosition = _modelParent.localPosition;
		_defaultModelScale = _modelParent.localScale;
		_defaultModelRotation = _modelParent.localRotation;
	}

	private void HandleColorClick()
	{
		if (OnColorClicked != null)
			OnColorClicked.Invoke(this);
	}

	private void HandleClick()
	{
		if (_currentItem != null && OnClickedEntry != null)
			OnClickedEntry.Invoke(this);
	}

	internal void Clear()
	{
		// reset rotation
		_modelParent.localRotation = _defaultModelRotation;

		_currentItem = null;
		Helpers.DestroyCurrentItem(_modelParent);
		LeanTween.cancel(gameObject);
	}

	public void SetItem(CharacterCustomizationItem pEntry, AssetsData pAssetsData)
	{
		_currentItem = pEntry;
		_modelParent.gameObject.SetActive(true);

		Vector3 pos = _defaultModelPosition;
		// Example: a default scale of (1,1,1) with MenuScale 0.5 gives (0.5,0.5,0.5), and
		// MenuOffset 0.2 lifts the default y by 0.2.
		_modelParent.localScale = _defaultModelScale * pEntry.MenuScale;
		pos.y += pEntry.MenuOffset;

		_modelParent.localPosition = pos;

		if (pEntry.MenuRotation != Vector3.zero)
			_modelParent.localRotation *= Quaternion.Euler(pEntry.MenuRotation);

		_lockedIcon.gameObject.SetActive(false);
		_emptyIcon.gameObject.SetActive(pEntry.IsEmptyAsset);
		if (!pEntry.IsEmptyAsset)
		{
			Helpers.SetItemOnNode(pEntry, _modelParent);

			CharacterCustomizationColors colors = pAssetsData.SkinAndNoseColors;

			// Skin and nose colors are the default. Helmet, helmet attachment, eyes and mouth
			// switch to item colors, and any other type keeps the default.
			switch (pEntry.Type)
			{
				case CustomizationType.Helmet:
				colors = pAssetsData.ItemColors;
				break;
				case CustomizationType.HelmetAttachment:
				colors = pAssetsData.ItemColors;
				break;
				case CustomizationType.Eyes:
				colors = pAssetsData.ItemColors;
				break;
				case CustomizationType.Nose:
				colors = pAssetsData.SkinAndNoseColors;
				break;
				case CustomizationType.Mouth:
				colors = pAssetsData.ItemColors;
				break;
			}

			// DefaultColorIndex must be a valid index into the Colors of the chosen palette.
			Helpers.SetColorOnItem(_modelParent, colors.Colors[pEntry.DefaultColorIndex]);
		}
		else
		{
			Helpers.DestroyCurrentItem(_modelParent);
		}

		bool isHighlighted = false;
		var highlightedItem = pAssetsData.GetHighlightedItem();
		if (highlightedItem != null)
		{
			// A match needs both Id and Type to be equal. Clearing the highlight after the first
			// match means later entries no longer match, so only that cell pulses.
			isHighlighted = _currentItem.Id == highlightedItem.Id && _currentItem.Type == highlightedItem.Type;
			if (isHighlighted)
			{
				pAssetsData.ClearHighlightedItem();
			}
		}

		ScaleUp(isHighlighted);
	}

	public void SetLocked()
	{
		_currentItem = null;
		_colorWheel.gameObject.SetActive(false);
		_lockedIcon.gameObject.SetActive(true);
		_modelParent.gameObject.SetActive(false);
		_selectionMarker.SetActive(false);
		_emptyIcon.gameObject.SetActive(false);
		ScaleUp(false);
	}

	public void SetEmpty()
	{
		_currentItem = null;
		_colorWheel.gameObject.SetActive(false);
		_lockedIcon.gameObject.SetActive(false);
		_modelParent.gameObject.SetActive(false);
		_selectionMarker.SetActive(false);
		_emptyIcon.gameObject.SetActive(true);
		ScaleUp(false);
	}

	internal void SetSelected(bool pIsActive)
	{
		_selectionMarker.SetActive(pIsActive);
		// _currentItem is dereferenced here, so this must follow SetItem; SetLocked and SetEmpty
		// leave it null.
		_colorWheel.gameObject.SetActive(pIsActive && !_currentItem.IsEmptyAsset);
	}

	private void ScaleUp(bool pIsHighlighted = false)
	{
		// Cancelling first stops any earlier pulse on this cell before its scale is reset.
		LeanTween.cancel(gameObject);

		if (pIsHighlighted)
		{
			transform.localScale = Vector3.one;
			// Pulses between full size and 0.85 scale in 0.3 second legs, for five ping-pong
			// loops.
			LeanTween.scale(gameObject, Vector3.one * 0.85f, 0.3f)
				.setEase(LeanTweenType.linear)
				.setLoopPingPong(5);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
	}

	public CharacterCustomizationItem GetEntry()
	{
		return _currentItem;
	}
}
