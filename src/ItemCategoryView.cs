/*
 * Base class for scrollable item lists. Subclasses call ShowItem for each item, which takes an
 * entry from the pool, marks it if it is in the active set and subscribes to its click and color
 * events; ClearEntries undoes all of this. Clicking an entry writes its item into the active set
 * and moves the selection mark. Clicking its color button swaps the list for the shared
 * ColorPickerView until Back, which re-runs Show. Every change is reported through
 * OnCharacterUpdated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemCategoryView : MonoBehaviour
{
    [SerializeField]
    protected SimpleObjectPool _pool;

    [SerializeField]
    protected Transform _scrollAreaContent;

    [SerializeField]
    protected ColorPickerView _colorView;

    [SerializeField]
    protected ScrollRect _scrollRect;
    
    /// <summary>
    /// Created in Init. The null checks let ClearEntries and UpdateView run safely if Init has not
    /// happened yet.
    /// </summary>
    List<ItemViewEntry> _visibleEntries;

    protected GameData _gameData;

    /// <summary>
    /// Set by ShowHighlighted and reset by every ClearEntries call.
    /// </summary>
    protected bool _showHighlighted;
    /// <summary>
    /// Entry whose item is in the active set. When several entries match, the last one drawn wins.
    /// It is null after ClearEntries.
    /// </summary>
    ItemViewEntry _activeEntry;

    public System.Action OnCharacterUpdated;

    public virtual void Init(GameData pGameData)
    {
        _visibleEntries = new List<ItemViewEntry>();

        _gameData = pGameData;
    }

    public virtual void Show() { }

    internal virtual void ShowHighlighted(CustomizationType pType)
    {
        _showHighlighted = true;
    }

    /// <summary>
    /// Stops scroll momentum and returns to the top, since a normalized vertical position of 1 is
    /// the top edge, so the next Show starts scrolled up.
    /// </summary>
    public virtual void Hide()
    {
        ClearEntries();
        _scrollRect.velocity = Vector2.zero;
        _scrollRect.verticalNormalizedPosition = 1.0f;
        _scrollRect.gameObject.SetActive(false);
        HideColorView();
    }

    /// <summary>
    /// Re-marks the entries already shown against the current active set without rebuilding the
    /// list.
    /// </summary>
    public virtual void UpdateView()
    {
        _colorView.UpdateSelectedColor();

        if (_visibleEntries != null)
        {
            foreach (ItemViewEntry entry in _visibleEntries)
            {
                if (entry.CurrentItem == null)
                {
                    continue; // Must be the null item, which in theory should never be changed
                }

                bool isSelected = _gameData.SetData.IsActiveItem(entry.CurrentItem);
                entry.SetSelected(isSelected);
            }
        }
    }

    protected void ClearEntries()
    {
        _showHighlighted = false;

        if (_visibleEntries != null)
        {
            foreach (ItemViewEntry entry in _visibleEntries)
            {
                // Handlers are removed here so that pooled entries reused by another list do not
                // call back into this view.
                _pool.ReturnObject(entry.gameObject);
                entry.Clear();
                entry.OnClickedEntry -= HandleClickedItemEntry;
                entry.OnColorClicked -= HandleColorClicked;
            }
            _visibleEntries.Clear();
            _activeEntry = null;
        }
    }

    protected ItemViewEntry GetPooledItemEntry()
    {
        GameObject go = _pool.GetObject();
        return go.GetComponent<ItemViewEntry>();
    }

    /// <summary>
    /// Locked items are only marked locked, but they still count as active, are tracked and get
    /// both handlers.
    /// </summary>
    protected void ShowItem(CharacterCustomizationItem pItem, bool pIsUnlocked)
    {
        ItemViewEntry entry = GetPooledItemEntry();
        entry.transform.SetParent(_scrollAreaContent);

        bool isActive = _gameData.SetData.IsActiveItem(pItem);
        if (isActive)
        {
            _activeEntry = entry;
        }

        if (pIsUnlocked)
        {
            entry.SetItem(pItem, _gameData.AssetsData);
            entry.SetSelected(isActive);
        }
        else
        {
            entry.SetLocked();
        }

        _visibleEntries.Add(entry);

        entry.OnClickedEntry += HandleClickedItemEntry;
        entry.OnColorClicked += HandleColorClicked;
    }

    /// <summary>
    /// Subscribes to the picker and then clears the list so only the picker shows. HideColorView
    /// removes both handlers, so each opening is paired with exactly one removal.
    /// </summary>
    void HandleColorClicked(ItemViewEntry pEntry)
    {
        _colorView.Show(pEntry.CurrentItem.Type);
        _colorView.OnBackClicked += HandleColorViewBackClicked;
        _colorView.OnColorUpdated += HandleColorUpdated;
        ClearEntries();
    }

    internal virtual void SetSubCategory(CustomizationType type) { }

    void HandleColorUpdated()
    {
        if (OnCharacterUpdated != null)
        {
            OnCharacterUpdated();
        }
    }

    /// <summary>
    /// Show is virtual, so the subclass rebuilds its current sub-tab here.
    /// </summary>
    void HandleColorViewBackClicked()
    {
        HideColorView();
        Show();
    }

    protected void HideColorView()
    {
        _colorView.OnBackClicked -= HandleColorViewBackClicked;
        _colorView.OnColorUpdated -= HandleColorUpdated;
        _colorView.Hide();
    }

    /// <summary>
    /// Clicking the entry that is already active does nothing. Otherwise the item is written to the
    /// active set, the new entry is marked, and the previous one is unmarked.
    /// </summary>
    protected virtual void HandleClickedItemEntry(ItemViewEntry pEntry)
    {
        if (_activeEntry == pEntry)
        {
            return;
        }

        _gameData.SetData.UpdateActiveSet(pEntry.CurrentItem);

        pEntry.SetSelected(true);

        if (_activeEntry != null)
        {
            _activeEntry.SetSelected(false);
        }

        _activeEntry = pEntry;

        if (OnCharacterUpdated != null)
        {
            OnCharacterUpdated();

        }
    }
}
