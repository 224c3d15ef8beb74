using System.Collections.Generic;
using UnityEngine;

public class SetsData
{
    const string KEY_SETS = "sets";
    const string KEY_ACTIVE_SET = "active_set";

    ApplicationData _applicationData;

    public SetsData(ApplicationData pApplicationData)
    {
        _applicationData = pApplicationData;
    }

    public List<CharacterCustomizationSet> GetSets()
    {
        List<CharacterCustomizationSet> sets = new List<CharacterCustomizationSet>();
        foreach (string data in PlayerPrefsElite.GetStringArray(KEY_SETS))
        {
            sets.Add(JsonUtility.FromJson<CharacterCustomizationSet>(data));
        }
        return sets;
    }

    public CharacterCustomizationSet GetActiveSet()
    {
        string[] data = PlayerPrefsElite.GetStringArray(KEY_ACTIVE_SET);
        if (data.Length == 0)
        {
            return null;
        }
        return JsonUtility.FromJson<CharacterCustomizationSet>(data[0]);
    }

    public bool StoreSet(CharacterCustomizationSet pSet)
    {
        List<CharacterCustomizationSet> sets = GetSets();
        if (IndexOf(sets, pSet) >= 0)
        {
            return false;
        }
        bool canSaveMany = _applicationData.GetPaymentModel() == PaymentModel.Premium
            || _applicationData.GetPurchasedPackages().Contains(Packages.UnlockSave);
        if (!canSaveMany)
        {
            sets.Clear();
        }
        sets.Add(pSet);
        StoreSets(sets);
        return true;
    }

    public void SetActiveSet(int pIndex)
    {
        List<CharacterCustomizationSet> sets = GetSets();
        if (pIndex < 0 || pIndex >= sets.Count)
        {
            Debug.LogError("No set with index " + pIndex);
            return;
        }
        StoreActiveSet(sets[pIndex]);
    }

    public void RemoveSet(CharacterCustomizationSet pSet)
    {
        List<CharacterCustomizationSet> sets = GetSets();
        int index = IndexOf(sets, pSet);
        if (index >= 0)
        {
            sets.RemoveAt(index);
            StoreSets(sets);
        }
    }

    public bool IsActiveSet(CharacterCustomizationSet pSet)
    {
        CharacterCustomizationSet activeSet = GetActiveSet();
        return pSet != null && activeSet != null && activeSet.Equals(pSet);
    }

    public bool IsActiveCharacterSaved()
    {
        CharacterCustomizationSet activeSet = GetActiveSet();
        return activeSet != null && IndexOf(GetSets(), activeSet) >= 0;
    }

    public void UpdateActiveSet(CharacterCustomizationItem pItem)
    {
        CharacterCustomizationSet activeSet = GetActiveSet();
        activeSet.SetItem(pItem);
        StoreActiveSet(activeSet);
    }

    public bool IsActiveItem(CharacterCustomizationItem pItem)
    {
        CharacterCustomizationSet set = GetActiveSet();
        switch (pItem.Type)
        {
            case CustomizationType.Helmet:
                return set.HelmetId == pItem.Id;
            case CustomizationType.HelmetAttachment:
                return set.HelmetAttachmentId == pItem.Id;
            case CustomizationType.Eyes:
                return set.EyesId == pItem.Id;
            case CustomizationType.Nose:
                return set.NoseId == pItem.Id;
            case CustomizationType.Mouth:
                return set.MouthId == pItem.Id;
        }
        return false;
    }

    public int GetActiveColorIndexForItemType(CustomizationType pType)
    {
        CharacterCustomizationSet set = GetActiveSet();
        switch (pType)
        {
            case CustomizationType.Helmet:
                return set.HelmetColorIndex;
            case CustomizationType.HelmetAttachment:
                return set.HelmetAttachmentColorIndex;
            case CustomizationType.Eyes:
                return set.EyesColorIndex;
            case CustomizationType.Nose:
                return set.NoseColorIndex;
            case CustomizationType.Mouth:
                return set.MouthColorIndex;
        }
        return 0;
    }

    public void SetColorIndexOnType(int pColorIndex, CustomizationType pType)
    {
        CharacterCustomizationSet set = GetActiveSet();
        switch (pType)
        {
            case CustomizationType.Helmet:
                set.HelmetColorIndex = pColorIndex;
                break;
            case CustomizationType.HelmetAttachment:
                set.HelmetAttachmentColorIndex = pColorIndex;
                break;
            case CustomizationType.Eyes:
                set.EyesColorIndex = pColorIndex;
                break;
            case CustomizationType.Nose:
                set.NoseColorIndex = pColorIndex;
                break;
            case CustomizationType.Mouth:
                set.MouthColorIndex = pColorIndex;
                break;
        }
        StoreActiveSet(set);
    }

    public void SetFaceColorIndex(int pColorIndex)
    {
        CharacterCustomizationSet set = GetActiveSet();
        set.FaceColorIndex = pColorIndex;
        StoreActiveSet(set);
    }

    int IndexOf(List<CharacterCustomizationSet> pSets, CharacterCustomizationSet pSet)
    {
        for (int i = 0; i < pSets.Count; i++)
        {
            if (pSet != null && pSets[i].Equals(pSet))
            {
                return i;
            }
        }
        return -1;
    }

    void StoreSets(List<CharacterCustomizationSet> pSets)
    {
        string[] data = new string[pSets.Count];
        for (int i = 0; i < pSets.Count; i++)
        {
            data[i] = JsonUtility.ToJson(pSets[i]);
        }
        PlayerPrefsElite.SetStringArray(KEY_SETS, data);
    }

    void StoreActiveSet(CharacterCustomizationSet pSet)
    {
        PlayerPrefsElite.SetStringArray(KEY_ACTIVE_SET, new string[] { JsonUtility.ToJson(pSet) });
    }
}
