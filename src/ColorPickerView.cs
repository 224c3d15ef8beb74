/*
 * Shows colour swatches for one customization type and records the chosen colour in the game's set
 * data. Init must run before Show because it creates the entry list and stores the data source.
 * Show takes swatches from a pool, marks the active one and subscribes to each click. Hide returns
 * the swatches to the pool and unsubscribes. A click moves the selection marker, writes the new
 * colour index and raises OnColorUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerView : MonoBehaviour
{
    [SerializeField]
    private Transform _content;
    [SerializeField]
    private SimpleObjectPool _pool;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private Transform _allContent;

    public Action OnColorUpdated;
    public Action OnBackClicked;

    private CustomizationType _customizationType;

    private List<ColorViewEntry> _visibleEntries;
    private GameData _gameData;
    /// <summary>
    /// Index of the marked swatch; it serves as both the colour index and the position in
    /// _visibleEntries, and is -1 after ClearEntries.
    /// </summary>
    private int _selectedIndex;

    private void Awake()
    {
        // Hidden at start, so nothing shows until Show is called.
        _allContent.gameObject.SetActive(false);
    }

    public virtual void Init(GameData pGameData)
    {
        _visibleEntries = new List<ColorViewEntry>();

        _gameData = pGameData;

        _backButton.onClick.AddListener(HandleBackClicked);
    }

    /// <summary>
    /// Re-reads the active index from set data and marks only the entry at that list position; for
    /// example, an index of 2 marks the third entry and unmarks the rest.
    /// </summary>
    internal void UpdateSelectedColor()
    {
        int newActiveColor = _gameData.SetData.GetActiveColorIndexForItemType(_customizationType);
        int itemCounter = 0;
        foreach (var entry in _visibleEntries)
        {
            entry.SetSelected(newActiveColor == itemCounter);
            itemCounter++;
        }
        _selectedIndex = newActiveColor;
    }

    private void HandleBackClicked()
    {
        if (OnBackClicked != null)
        {
            OnBackClicked();
        }
    }

    public void Show(CustomizationType pType)
    {
        _customizationType = pType;

        _allContent.gameObject.SetActive(true);

        CharacterCustomizationColors availableColors = _gameData.AssetsData.GetColorsForItem(pType);
        int activeColor = _gameData.SetData.GetActiveColorIndexForItemType(pType);

        // Entries are added in colour order, so each entry's list position equals its ColorIndex,
        // which HandleColorClicked relies on.
        for (int i = 0; i < availableColors.Colors.Count; i++)
        {
            GameObject entryGo = _pool.GetObject();
            ColorViewEntry newEntry = entryGo.GetComponent<ColorViewEntry>();
            newEntry.transform.SetParent(_content);
            newEntry.ShowColor(availableColors.Colors, i);

            bool isSelected = i == activeColor;
            newEntry.SetSelected(isSelected);
            if (isSelected)
            {
                _selectedIndex = i;
            }

            newEntry.OnColorClicked += HandleColorClicked;

            _visibleEntries.Add(newEntry);
        }
    }

    private void HandleColorClicked(ColorViewEntry pColorEntry)
    {
        // Clicking the colour that is already selected does nothing and raises no event.
        if (pColorEntry.ColorIndex == _selectedIndex)
        {
            return;
        }

        // Uses _selectedIndex as a list position to unmark the old swatch, which works because
        // entries sit in colour order.
        _visibleEntries[_selectedIndex].SetSelected(false);
        _selectedIndex = pColorEntry.ColorIndex;
        pColorEntry.SetSelected(true);

        _gameData.SetData.SetColorIndexOnType(pColorEntry.ColorIndex, _customizationType);

        if (OnColorUpdated != null)
        {
            OnColorUpdated();
        }
    }

    public void Hide()
    {
        ClearEntries();

        _allContent.gameObject.SetActive(false);
    }

    protected void ClearEntries()
    {
        if (_visibleEntries != null)
        {
            foreach (var entry in _visibleEntries)
            {
                _pool.ReturnObject(entry.gameObject);
                // Pooled entries come back on the next Show, so without this unsubscribe one click
                // would reach this handler more than once.
                entry.OnColorClicked -= HandleColorClicked;
            }
            _visibleEntries.Clear();
        }

        _selectedIndex = -1;
    }
}
