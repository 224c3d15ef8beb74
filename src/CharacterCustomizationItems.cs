/*
 * Holds a catalog of customization items that can be found by id or by unlock code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterCustomizationItems : ScriptableObject
{
    public List<CharacterCustomizationItem> Entries;

    internal CharacterCustomizationItem GetEntry(int pId)
    {
        foreach (CharacterCustomizationItem entry in Entries)
        {
            if (entry.Id == pId)
            {
                return entry;
            }
        }
        // Names the catalog in the log by the type of its first entry, then returns null.
        Debug.LogError("Did not find entry with ID " + pId + " of type " + Entries[0].Type);
        return null;
    }

    internal CharacterCustomizationItem GetEntryFromUnlockCode(string pCode)
    {
        foreach (CharacterCustomizationItem entry in Entries)
        {
            // Only the stored code is lowercased, so pCode must already be lowercase: a stored
            // "Gold" matches "gold" but not "Gold".
            string code = entry.UnlockCode.ToLower();
            if (code.Equals(pCode))
            {
                return entry;
            }
        }
        return null;
    }
}
