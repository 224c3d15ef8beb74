/*
 * Face tab of the customization list. A radio group switches between skin colors, eyes, noses and
 * mouths, and the last tab shown is kept in _currentSubCategoryIndex so Show reopens it. Eyes,
 * noses and mouths go through the base ShowItem: the unlocked empty item comes first, then the
 * other unlocked items, then the locked rest. Skin instead fills the same scroll area with
 * FaceColorEntry swatches from a separate pool, tracked in _visibleFaceColorEntries. Those
 * swatches must be cleared alongside the base entries whenever the tab changes or the view hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaceCategoryView : ItemCategoryView
{
    [SerializeField]
    RadioButtonGroup _radioButtonGroup;

    [SerializeField]
    private SimpleObjectPool _faceColorPool;

    /// <summary>
    /// List position equals palette index, because ShowSkinColors adds the swatches in palette
    /// order. HandleClickedFaceColorEntry relies on this.
    /// </summary>
    List<FaceColorEntry> _visibleFaceColorEntries;

    /// <summary>
    /// Starts at 0. It is updated by SetSubCategory and by every ShowCategory call.
    /// </summary>
    int _currentSubCategoryIndex;

    /// <summary>
    /// Created here so that ClearFaceColorEntries, called from Hide during CustomizeUI.Init, has a
    /// list to walk even before any skin tab was shown.
    /// </summary>
    public override void Init(GameData pGameData)
    {
        _visibleFaceColorEntries = new List<FaceColorEntry>();

        _radioButtonGroup.OnSelectedButton += HandleSelectedButton;

        base.Init(pGameData);
    }

    public override void Show()
    {
        _scrollRect.gameObject.SetActive(true);
        _radioButtonGroup.gameObject.SetActive(true);
        _radioButtonGroup.SetButtonPressed(_currentSubCategoryIndex); //selecting after showing scrollbar so it doesn't scroll down when showing this

        ShowCategory(_currentSubCategoryIndex);

        base.Show();
    }

    /// <summary>
    /// The base Hide only knows the item pool, so the swatches are returned to _faceColorPool here
    /// first.
    /// </summary>
    public override void Hide()
    {
        _radioButtonGroup.gameObject.SetActive(false);
        ClearFaceColorEntries();
        base.Hide();
    }

    /// <summary>
    /// Only eyes, nose and mouth map to a tab here. Any other type keeps the current tab.
    /// </summary>
    internal override void SetSubCategory(CustomizationType pType)
    {
        switch (pType)
        {
            case CustomizationType.Eyes:
                _currentSubCategoryIndex = (int)FaceSubCategory.Eyes;
                break;
            case CustomizationType.Nose:
                _currentSubCategoryIndex = (int)FaceSubCategory.Nose;
                break;
            case CustomizationType.Mouth:
                _currentSubCategoryIndex = (int)FaceSubCategory.Mouth;
                break;
            default:
                break;
        }

        base.SetSubCategory(pType);
    }

    /// <summary>
    /// Both kinds of entry are cleared, since the previous tab may have held swatches or items.
    /// </summary>
    void HandleSelectedButton(int pButtonIndex)
    {
        ClearFaceColorEntries();
        ClearEntries();
        ShowCategory(pButtonIndex);
    }

    /// <summary>
    /// The color picker is closed before drawing. The index is stored after drawing, and an unknown
    /// index draws nothing but is still stored.
    /// </summary>
    void ShowCategory(int pCategoryIndex)
    {
        HideColorView();

        FaceSubCategory category = (FaceSubCategory)pCategoryIndex;

        switch (category)
        {
            case FaceSubCategory.Skin:
                ShowSkinColors();
                break;
            case FaceSubCategory.Eyes:
                ShowEyes();
                break;
            case FaceSubCategory.Nose:
                ShowNoses();
                break;
            case FaceSubCategory.Mouth:
                ShowMouths();
                break;
            default:
                break;
        }

        _currentSubCategoryIndex = pCategoryIndex;
    }

    /// <summary>
    /// Example trace: with unlocked [A(empty), B] and all entries [A, B, C], A is drawn first, then
    /// B, then C as locked. If no empty item exists, -1 goes into unlockedIds and matches no item
    /// id.
    /// </summary>
    void ShowMouths()
    {
        List<int> unlockedIds = new List<int>();

        List<CharacterCustomizationItem> unlockedMouths = _gameData.AssetsData.GetUnlockedMouths();

        int emptyId = ShowEmptyItemFirst(unlockedMouths);
        unlockedIds.Add(emptyId);

        foreach (CharacterCustomizationItem item in unlockedMouths)
        {
            if (item.Id == emptyId)
            {
                continue;
            }
            unlockedIds.Add(item.Id);
            ShowItem(item, true);
        }

        // Every catalogue entry not drawn above is shown locked. Each check is a linear
        // List.Contains.
        foreach (CharacterCustomizationItem item in _gameData.AssetsData.AllMouths.Entries)
        {
            if (unlockedIds.Contains(item.Id)) { continue; }
            ShowItem(item, false);
        }
    }

    /// <summary>
    /// Same three-pass order as ShowMouths, applied to the nose lists.
    /// </summary>
    void ShowNoses()
    {
        List<int> unlockedIds = new List<int>();

        List<CharacterCustomizationItem> unlockedNoses = _gameData.AssetsData.GetUnlockedNoses();

        int emptyId = ShowEmptyItemFirst(unlockedNoses);
        unlockedIds.Add(emptyId);

        foreach (CharacterCustomizationItem item in unlockedNoses)
        {
            if (item.Id == emptyId)
            {
                continue;
            }
            unlockedIds.Add(item.Id);
            ShowItem(item, true);
        }

        foreach (CharacterCustomizationItem item in _gameData.AssetsData.AllNoses.Entries)
        {
            if (unlockedIds.Contains(item.Id)) { continue; }
            ShowItem(item, false);
        }
    }

    /// <summary>
    /// Same order as ShowMouths. Any empty asset after the first one is still drawn as a normal
    /// unlocked item, and it is logged.
    /// </summary>
    void ShowEyes()
    {
        List<int> unlockedIds = new List<int>();

        List<CharacterCustomizationItem> unlockedEyes = _gameData.AssetsData.GetUnlockedEyes();

        int emptyId = ShowEmptyItemFirst(unlockedEyes);
        unlockedIds.Add(emptyId);

        foreach (CharacterCustomizationItem item in unlockedEyes)
        {
            if (item.Id == emptyId)
            {
                continue;
            }
            if (item.IsEmptyAsset)
            {
                Debug.Log("Showing empty asset id " + item.Id);
            }
            unlockedIds.Add(item.Id);
            ShowItem(item, true);
        }

        foreach (CharacterCustomizationItem item in _gameData.AssetsData.AllEyes.Entries)
        {
            if (unlockedIds.Contains(item.Id)) { continue; }
            ShowItem(item, false);
        }
    }


    /// <summary>
    /// Draws only the first empty asset found and returns its id so the caller can skip it later.
    /// If there is none, it logs an error and returns -1, and the list is drawn without a leading
    /// empty item.
    /// </summary>
    int ShowEmptyItemFirst(List<CharacterCustomizationItem> pUnlockedItems)
    {
        for (int i = 0; i < pUnlockedItems.Count; i++)
        {
            if (pUnlockedItems[i].IsEmptyAsset)
            {
                CharacterCustomizationItem item = pUnlockedItems[i];
                ShowItem(item, true);
                return item.Id;
            }
        }

        Debug.LogError("Found no empty item");
        return -1;
    }


    /// <summary>
    /// Swatch i is marked when i equals the active set's FaceColorIndex. For example, with 5 colors
    /// and index 2, only the third swatch is marked.
    /// </summary>
    void ShowSkinColors()
    {
        int activeIndex = _gameData.SetData.GetActiveSet().FaceColorIndex;

        for (int i = 0; i < _gameData.AssetsData.SkinAndNoseColors.Colors.Count; i++)
        {
            bool isSelected = i == activeIndex;
            ShowFaceColorEntry(_gameData.AssetsData.SkinAndNoseColors.Colors[i], i, isSelected);
        }
    }

    /// <summary>
    /// The click handler is added each time an entry is taken from the pool and removed in
    /// ClearFaceColorEntries, so a reused swatch keeps one subscription.
    /// </summary>
    void ShowFaceColorEntry(Color pColor, int pColorIndex, bool pIsSelected)
    {
        FaceColorEntry faceColorEntry = GetPooledFaceColorEntry();

        faceColorEntry.transform.SetParent(_scrollAreaContent);

        faceColorEntry.ShowColor(pColor, pColorIndex);

        faceColorEntry.SetSelected(pIsSelected);

        faceColorEntry.ScaleUp();

        faceColorEntry.OnClickedEntry += HandleClickedFaceColorEntry;

        _visibleFaceColorEntries.Add(faceColorEntry);
    }

    /// <summary>
    /// The previous swatch is found by using the stored FaceColorIndex as a list position, before
    /// the new index is saved with SetFaceColorIndex.
    /// </summary>
    void HandleClickedFaceColorEntry(FaceColorEntry pFaceColorEntry)
    {
        //will do nothing if already selected
        pFaceColorEntry.SetSelected(true);

        //unselect other button and save data
        int oldFaceColorIndex = _gameData.SetData.GetActiveSet().FaceColorIndex;
        _visibleFaceColorEntries[oldFaceColorIndex].SetSelected(false);
        _gameData.SetData.SetFaceColorIndex(pFaceColorEntry.ColorIndex);

        if (OnCharacterUpdated != null)
        {
            OnCharacterUpdated();

        }
    }



    /// <summary>
    /// Each entry is unsubscribed and has its tween cancelled before it goes back to the pool.
    /// </summary>
    void ClearFaceColorEntries()
    {
        foreach (FaceColorEntry entry in _visibleFaceColorEntries)
        {
            entry.OnClickedEntry -= HandleClickedFaceColorEntry;
            entry.Clear();
            _faceColorPool.ReturnObject(entry.gameObject);
        }

        _visibleFaceColorEntries.Clear();
    }

    FaceColorEntry GetPooledFaceColorEntry()
    {
        GameObject go = _faceColorPool.GetObject();
        return go.GetComponent<FaceColorEntry>();
    }
}
