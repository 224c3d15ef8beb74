/*
 * Lists saved character sets in a scroll area, using pooled SetViewEntry cells and pooled
 * placeholders. Init must run first, to create the lists and subscribe the handlers. Show treats
 * the user as premium under the premium payment model or with the UnlockSave package, then
 * rebuilds the cells; Hide clears them. Premium users get every saved set plus _nrPlaceholders
 * placeholders, while others get six cells where only the first can hold a set. Radio index 0 is
 * edit mode, where cells offer deletion; elsewhere a click makes that set active and raises
 * OnCharacterUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetsCatecoryView : MonoBehaviour
{
	[SerializeField]
	protected SimpleObjectPool _pool;

	[SerializeField]
	private SimpleObjectPool _emptySetPlaceHolderPool;

	[SerializeField]
	private Transform _scrollAreaContent;

	[SerializeField]
	private RadioButtonGroup _radioButtonGroup;

	[SerializeField]
	private int _defaultSubCategory;

	[SerializeField]
	private GameObject _editButton;

	[SerializeField]
	private ScrollRect _scrollRect;

	[SerializeField]
	private int _nrPlaceholders;

    [Header("Buy premium content")]
    [SerializeField]
    private Button _premiumInfoButton;
    [SerializeField]
    private Button _premiumButton;

    private List<GameObject> _placeholdersEntries;

	private List<SetViewEntry> _visibleEntries;

    protected GameData _gameData;
    
    private SetViewEntry _activeEntry;

    private int _pressedRadioButtonIndex;

	private bool _isVisible;

	private int _selectedEntry;

	public Action OnCharacterUpdated;
    public Action OnPremiumClicked;

	public virtual void Init(GameData pGameData)
	{
		_visibleEntries = new List<SetViewEntry>();
		_placeholdersEntries = new List<GameObject>();

		_radioButtonGroup.OnSelectedButton += HandleSelectedRadioButton;
		_premiumButton.onClick.AddListener(HandlePremiumButtonClicked);
		_premiumInfoButton.onClick.AddListener(HandlePremiumButtonClicked);
		
		_gameData = pGameData;
		// The default subcategory applies until a radio button is pressed, and Show presses the
		// stored index again each time.
		_pressedRadioButtonIndex = _defaultSubCategory;
	}

	private void HandlePremiumButtonClicked()
	{
		if (OnPremiumClicked != null)
		{
			OnPremiumClicked();
		}
	}

	private void HandleSelectedRadioButton(int pSelectedButtonIndex)
	{
		_pressedRadioButtonIndex = pSelectedButtonIndex;
		// Index 0 of the radio group is the edit tab; every other index means normal selection.
		bool isEditMode = _pressedRadioButtonIndex == 0;
		foreach (SetViewEntry entry in _visibleEntries)
		{
			entry.SetEditMode(isEditMode);

			// Selection is applied again after the mode change, because SetSelected hides the
			// marker in edit mode and restores it otherwise.
			bool isActiveSet = _gameData.SetData.IsActiveSet(entry.CurrentSet);

			entry.SetSelected(isActiveSet);
		}
	}

	public virtual void Show()
	{

		_scrollRect.gameObject.SetActive(true);
		_isVisible = true;
		_radioButtonGroup.gameObject.SetActive(true);
		_radioButtonGroup.SetButtonPressed(_pressedRadioButtonIndex);

		bool isPremium = _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium;
		if (!isPremium)
		{
			isPremium = _gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.UnlockSave);
            
		}

		_editButton.SetActive(isPremium);

		_premiumInfoButton.gameObject.SetActive(!isPremium);
		_premiumButton.gameObject.SetActive(!isPremium);
		ClearEntries();
		ShowSets();
    }

    protected void ClearEntries()
    {
        foreach (SetViewEntry entry in _visibleEntries)
        {
            // Handlers are removed as each cell returns to the pool, so a reused cell carries no
            // old subscription into ShowSet's new ones.
            _pool.ReturnObject(entry.gameObject);

            entry.OnClickedEntry -= HandleSetClicked;
            entry.OnDeleteClicked -= HandleDeleteClicked;
        }
        _visibleEntries.Clear();

        // _activeEntry points at a pooled cell, so it is dropped here; ShowSet assigns it again
        // for the active set.
        _activeEntry = null;

        foreach (GameObject placeholder in _placeholdersEntries)
        {
            _emptySetPlaceHolderPool.ReturnObject(placeholder);
        }
        _placeholdersEntries.Clear();
    }

	public virtual void Hide()
	{
		// Stopping the scroll and moving it to the top makes the next Show start at the first
		// entry.
		_scrollRect.velocity = Vector2.zero;
		_scrollRect.verticalNormalizedPosition = 1;
		_scrollRect.gameObject.SetActive(false);
		_premiumInfoButton.gameObject.SetActive(false);
		_premiumButton.gameObject.SetActive(false);
		_radioButtonGroup.gameObject.SetActive(false);
		ClearEntries();
		_isVisible = false;
	}

	private void ShowSets()
	{
		if (_gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium
            || _gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.UnlockSave))
        {				
			ShowPremiumSets();
		}
		else
		{
			ShowNonPremiumSets();
		}

    }

    private void ShowNonPremiumSets()
	{
		// Example: with three saved sets, cell 0 shows the first set and cells 1 to 5 are empty
		// slots, so non-premium users never see more than one set.
		for (int i = 0; i < 6; i++)
		{
			List<CharacterCustomizationSet> sets = _gameData.SetData.GetSets();
			if (i == 0 && sets.Count > 0)
			{
				ShowSet(sets[0], i);
			}
			else
			{
				ShowEmptySet(i);
			}
		}
	}

	private void ShowPremiumSets()
	{
		var sets = _gameData.SetData.GetSets();

		// Sets are added in reverse order, and each cell keeps its own list index. With three
		// sets, the children are 2, 1, 0, so the last set in the list comes first.
		for (int i = sets.Count - 1; i >= 0; i--)
		{

			ShowSet(sets[i], i);
		}

		for (int i = 0; i < _nrPlaceholders; i++)
		{
			ShowHeartIcon();
		}
	}

	private void ShowHeartIcon()
	{
		var placeholder = _emptySetPlaceHolderPool.GetObject();
		// Placeholders are added after all set cells, so they sit at the end of the scroll
		// content.
		placeholder.transform.SetParentAtZero(_scrollAreaContent);
		_placeholdersEntries.Add(placeholder);
	}

	protected SetViewEntry GetPooledItemEntry()
	{
		var newEntry = _pool.GetObject();
		return newEntry.GetComponent<SetViewEntry>();
	}

	private void ShowSet(CharacterCustomizationSet pSet, int pIndex)
	{
		bool isEditMode = _pressedRadioButtonIndex == 0;

		SetViewEntry view = GetPooledItemEntry();
		view.transform.SetParent(_scrollAreaContent);

		bool isActiveSet = _gameData.SetData.IsActiveSet(pSet);

		if (isActiveSet)
			_activeEntry = view;

		view.SetSet(pSet, pIndex, isEditMode, _gameData.AssetsData);
		view.SetSelected(isActiveSet);

		view.ScaleUp();
		_visibleEntries.Add(view);

		view.OnClickedEntry += HandleSetClicked;
		view.OnDeleteClicked += HandleDeleteClicked;
	}

	private void ShowEmptySet(int pIndex)
	{
		SetViewEntry view = GetPooledItemEntry();
		view.transform.SetParent(_scrollAreaContent);
		// Empty cells get no click or delete handlers, so they never reach HandleSetClicked.
		view.SetEmpty(pIndex);
		view.ScaleUp();
		_visibleEntries.Add(view);
	}

	private void HandleDeleteClicked(SetViewEntry pEntry)
	{
		ClearEntries();

		// All cells are released before the removal and then rebuilt, so every cell's index
		// matches the updated list.
		_gameData.SetData.RemoveSet(pEntry.CurrentSet);
		ShowSets();
	}

	internal void HighlightLatestSave()
	{
		// Entry 0 is the last set in the list for premium users, because of the reverse order, and
		// the first set otherwise.
		if (_visibleEntries.Count > 0)
			_visibleEntries[0].Highlight();
	}

	protected virtual void HandleSetClicked(SetViewEntry pEntry)
	{
		// Clicking the entry that is already active does nothing, so OnCharacterUpdated fires only
		// on a real change.
		if (_activeEntry == pEntry)
		{
			return;			
		}

		// The set is activated by its index in the set list, which ShowSet passed to the cell.
		_gameData.SetData.SetActiveSet(pEntry.SetIndex);
        pEntry.SetSelected(true);
        if (_activeEntry != null)
			_activeEntry.SetSelected(false);

		_activeEntry = pEntry;

		if (OnCharacterUpdated != null)
			OnCharacterUpdated.Invoke();
	}

	internal void UpdateSets()
	{
		// Hidden views skip the rebuild, since Show rebuilds the cells anyway.
		if (_isVisible)
		{
			ClearEntries();
			ShowSets();
		}
	}
}
