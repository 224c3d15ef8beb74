/*
 * Helmet tab with two sub-tabs chosen by a radio group: helmets and helmet attachments. The last
 * tab is kept so Show reopens it. Helmets are listed as unlocked items followed by the locked
 * rest. Attachments put the unlocked empty attachment first, then the other unlocked ones, then
 * the locked rest, all drawn through the base ShowItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelmetCategoryView : ItemCategoryView
{
    [SerializeField]
    RadioButtonGroup _radioButtonGroup;

    /// <summary>
    /// Starts at 0. It is set by SetSubCategory and by every ShowCategory call.
    /// </summary>
    int _currentSubCategoryIndex;

    public override void Init(GameData pGameData)
    {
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

    public override void Hide()
    {
        _radioButtonGroup.gameObject.SetActive(false);
        base.Hide();
    }

    internal override void SetSubCategory(CustomizationType pType)
    {
        switch (pType)
        {
            case CustomizationType.Helmet:
                _currentSubCategoryIndex = (int)HelmetSubCategory.Helmet;
                break;
            case CustomizationType.HelmetAttachment:
                _currentSubCategoryIndex = (int)HelmetSubCategory.HelmetAttachment;
                break;
            default:
                break;
        }

        base.SetSubCategory(pType);
    }

    /// <summary>
    /// The old entries are returned to the pool before the new tab is drawn into the same scroll
    /// area.
    /// </summary>
    void HandleSelectedButton(int pButtonIndex)
    {
        ClearEntries();
        ShowCategory(pButtonIndex);
    }

    /// <summary>
    /// Any index other than Helmet shows attachments, so the radio group is expected to have
    /// exactly these two buttons.
    /// </summary>
    void ShowCategory(int pCategoryIndex)
    {
        HideColorView();

        if ((HelmetSubCategory)pCategoryIndex == HelmetSubCategory.Helmet)
        {
            ShowHelmets();
        }
        else
        {
            ShowHelmetAttachments();
        }

        _currentSubCategoryIndex = pCategoryIndex;
    }

    /// <summary>
    /// No empty-item step here. Unlocked helmets are drawn in GetUnlockedHelmets order, then every
    /// other catalogue entry is drawn locked.
    /// </summary>
    void ShowHelmets()
    {
        List<int> unlockedIds = new List<int>();

        List<CharacterCustomizationItem> unlockedHelmets = _gameData.AssetsData.GetUnlockedHelmets();

        foreach (CharacterCustomizationItem item in unlockedHelmets)
        {
            unlockedIds.Add(item.Id);
            ShowItem(item, true);
        }

        foreach (CharacterCustomizationItem item in _gameData.AssetsData.AllHelmets.Entries)
        {
            if (unlockedIds.Contains(item.Id)) { continue; }
            ShowItem(item, false);
        }
    }

    void ShowHelmetAttachments()
    {
        List<int> unlockedIds = new List<int>();

        List<CharacterCustomizationItem> unlockedAttachments = _gameData.AssetsData.GetUnlockedHelmetAttachments();

        // Gets -1 when no empty attachment is unlocked, which matches no item id, so nothing is
        // skipped.
        int emptyId = ShowEmptyHelmetAttachmentFirstInList(unlockedAttachments);
        unlockedIds.Add(emptyId);

        foreach (CharacterCustomizationItem item in unlockedAttachments)
        {
            if (item.Id == emptyId)
            {
                continue;
            }
            unlockedIds.Add(item.Id);
            ShowItem(item, true);
        }

        foreach (CharacterCustomizationItem item in _gameData.AssetsData.AllHelmetAttachments.Entries)
        {
            if (unlockedIds.Contains(item.Id)) { continue; }
            ShowItem(item, false);
        }
    }

    /// <summary>
    /// Draws only the first empty attachment found and returns its id. If there is none, it logs an
    /// error and returns -1.
    /// </summary>
    int ShowEmptyHelmetAttachmentFirstInList(List<CharacterCustomizationItem> pUnlockedAttachments)
    {
        for (int i = 0; i < pUnlockedAttachments.Count; i++)
        {
            if (pUnlockedAttachments[i].IsEmptyAsset)
            {
                CharacterCustomizationItem item = pUnlockedAttachments[i];
                ShowItem(item, true);
                return item.Id;
            }
        }

        Debug.LogError("Found no empty helmet attachment");
        return -1;
    }
}
