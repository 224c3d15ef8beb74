/*
 * Holds the gold-level loot table as segments, each starting at a gold level and listing regular
 * and premium items, a premium chance and a goldbar price. Lookups pick the last listed segment
 * whose StartLevel is at or below the gold level, which is the segment containing that level when
 * Segments are in ascending StartLevel order. GetRandomItems draws loot from every segment up to
 * that level, leaving out owned items, and may include one premium item. VerifyContent logs
 * missing items, duplicates and shortfalls in item counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldbarLootConfig : ScriptableObject
{
    public AllCustomizationItems AllItems;
    public List<GoldbarLootSegment> Segments;

    /// <summary>
    /// Searches from the end; for example with StartLevels 1, 5 and 10, level 7 returns the 5
    /// segment, while level 0 returns null and logs an error.
    /// </summary>
    public GoldbarLootSegment GetSegment(int pGoldLevel)
    {
        GoldbarLootSegment segment = null;
        for (int i = Segments.Count - 1; i >= 0; i--)
        {
            if (pGoldLevel >= Segments[i].StartLevel)
            {
                segment = Segments[i];
                break;
            }
        }
        if (segment == null)
        {
            Debug.LogError("No goldbar loot segment for loot level " + pGoldLevel);
        }

        return segment;
    }

    /// <summary>
    /// Same search as GetSegment, returning that segment's GoldbarValue, or -1 with an error when
    /// no segment starts at or below the level.
    /// </summary>
    public int GetPrice(int pGoldLevel)
    {
        int price = -1;
        for (int i = Segments.Count - 1; i >= 0; i--)
        {
            if (pGoldLevel >= Segments[i].StartLevel)
            {
                price = Segments[i].GoldbarValue;
                break;
            }
        }
        if (price == -1)
        {
            Debug.LogError("No goldbar loot segment for gold level " + pGoldLevel);
        }

        return price;
    }

    /// <summary>
    /// Does not stop at the first match: every segment with StartLevel at or below the level
    /// contributes, so level 7 with StartLevels 1, 5 and 10 gathers the 5 and 1 segments, in that
    /// order. Ownership is compared by Id and Type through ListContainsItem.
    /// </summary>
    private List<CharacterCustomizationItem> GetAllNotOwnedItemsUpUntilLevel(int pGoldLevel, List<CharacterCustomizationItem> pAlreadyOwnedItems, bool pPremium)
    {
        List<CharacterCustomizationItem> itemsUpUntilLevel = new List<CharacterCustomizationItem>();
        GoldbarLootSegment segment = null;
        for (int i = Segments.Count - 1; i >= 0; i--)
        {
            if (pGoldLevel >= Segments[i].StartLevel)
            {
                segment = Segments[i];
                if (pPremium)
                {
                    foreach (CharacterCustomizationItem item in segment.PremiumItems)
                    {
                        if (!ListContainsItem(pAlreadyOwnedItems, item))
                        {
                            itemsUpUntilLevel.Add(item);
                        }
                    }
                }
                else
                {
                    foreach (CharacterCustomizationItem item in segment.Items)
                    {
                        if (!ListContainsItem(pAlreadyOwnedItems, item))
                        {
                            itemsUpUntilLevel.Add(item);
                        }
                    }
                }
            }
        }

        return itemsUpUntilLevel;
    }

    /// <summary>
    /// Rolls the segment's PremiumChance only when an unowned premium item exists up to this level,
    /// and then returns the first one in collection order, so premium drops come in a fixed order;
    /// otherwise returns null.
    /// </summary>
    private CharacterCustomizationItem GetPremiumMaybe(int pGoldLevel, List<CharacterCustomizationItem> pOwnedItems)
    {
        CharacterCustomizationItem premiumItem = null;
        bool hasItems = GetAllNotOwnedItemsUpUntilLevel(pGoldLevel, pOwnedItems, true).Count > 0;
        if (hasItems)
        {
            GoldbarLootSegment segment = GetSegment(pGoldLevel);
            bool isPremium = Extensions.GetRandomBoolean(segment.PremiumChance);

            if (isPremium)
            {
                List<CharacterCustomizationItem> items = GetAllNotOwnedItemsUpUntilLevel(pGoldLevel, pOwnedItems, true);
                if (items.Count == 0)
                {
                    Debug.LogError("Got zero random items");
                }
                else
                {
                    premiumItem = items[0];
                }
            }
        }

        return premiumItem;
    }

    /// <summary>
    /// With a premium item, one fewer regular item is drawn: for pAmount 3 that is 1 premium and 2
    /// regular. If fewer regular items are available than needed, only the premium item, if any, is
    /// returned.
    /// </summary>
    public List<CharacterCustomizationItem> GetRandomItems(int pGoldLevel, List<CharacterCustomizationItem> pOwnedItems, int pAmount = 3)
    {
        List<CharacterCustomizationItem> items = new List<CharacterCustomizationItem>();
        int amount = pAmount;
        CharacterCustomizationItem maybePremiumItem = GetPremiumMaybe(pGoldLevel, pOwnedItems);
        if (maybePremiumItem != null)
        {
            amount--;
            items.Add(maybePremiumItem);
        }

        List< CharacterCustomizationItem> availableItemsUpUntilLevel = GetAllNotOwnedItemsUpUntilLevel(pGoldLevel, pOwnedItems, false);

        if (availableItemsUpUntilLevel.Count < amount)
        {
            Debug.LogError("Not enough available items for gold level " + pGoldLevel + ". Actual amount is " + availableItemsUpUntilLevel.Count);
            return items;
        }

        for (int i = 0; i < amount; i++)
        {
            CharacterCustomizationItem item = availableItemsUpUntilLevel.RandomItem(i);

            // Removing each drawn item keeps one result from holding the same item twice.
            availableItemsUpUntilLevel.Remove(item);

            items.Add(item);
        }

        return items;
    }

    /// <summary>
    /// An item counts as premium when any segment's PremiumItems holds one with the same Id and
    /// Type.
    /// </summary>
    public bool IsPremiumItem(CharacterCustomizationItem pItem)
    {
        bool premium = false;
        foreach (GoldbarLootSegment segment in Segments)
        {
            if (ListContainsItem(segment.PremiumItems, pItem))
            {
                premium = true;
                break;
            }
        }

        return premium;
    }

    /// <summary>
    /// Counts are cumulative across segments; the last segment gets no count check. For a next
    /// segment starting at 5, at least 4 premium and 6 regular items are needed by then.
    /// </summary>
    public void VerifyContent()
    {
        Dictionary<string, CharacterCustomizationItem> dict = new Dictionary<string, CharacterCustomizationItem>();

        int amountItems = 0;
        int amountPremiumItems = 0;
        for (int i = 0; i < Segments.Count; i++)
        {
            if (i + 1 < Segments.Count)
            {
                GoldbarLootSegment nextSegment = GetNextSegment(Segments[i]);

                int premiumItemsNeeded = nextSegment.StartLevel - 1;
                int itemsNeeded = premiumItemsNeeded + 2;
                amountItems += Segments[i].Items.Count;
                amountPremiumItems += Segments[i].PremiumItems.Count;
                if (amountItems < itemsNeeded)
                {

                    Debug.LogError("More regular items from level " + Segments[i].StartLevel + ". Need at least " + itemsNeeded + ". Current amount is " + amountItems);
                }
                if (amountPremiumItems < premiumItemsNeeded)
                {

                    Debug.LogError("More premium items items from level " + Segments[i].StartLevel + ". Need at least " + premiumItemsNeeded + ". Current amount is " + amountPremiumItems);
                }
            }

            foreach (CharacterCustomizationItem item in Segments[i].Items)
            {
                // Items are keyed by type name plus Id, so a repeat anywhere in either list is
                // logged as a duplicate.
                string id = item.Type.ToString() + item.Id;
                if (dict.ContainsKey(id))
                {
                    Debug.LogError("Found double regular item in loot config. Item: " + item.name + ". Segment starting level " + Segments[i].StartLevel);
                }
                else
                {
                    dict.Add(id, item);
                }

                VerifyItem(item);
            }

            foreach (CharacterCustomizationItem item in Segments[i].PremiumItems)
            {
                string id = item.Type.ToString() + item.Id;
                if (dict.ContainsKey(id))
                {
                    Debug.LogError("Found double premium item in loot config.  Item: " + item.name + ". Segment starting level " + Segments[i].StartLevel);
                }
                else
                {
                    dict.Add(id, item);
                }

                VerifyItem(item);
            }
        }
    }

    /// <summary>
    /// Only the five types listed here are looked up; any other type leaves asset null and is
    /// logged as missing.
    /// </summary>
    private void VerifyItem(CharacterCustomizationItem pItem)
    {
        CharacterCustomizationItem asset = null;
        switch (pItem.Type)
        {
            case CustomizationType.Helmet:
                asset = AllItems.AllHelmets.GetEntry(pItem.Id);
                break;
            case CustomizationType.HelmetAttachment:
                asset = AllItems.AllHelmetAttachments.GetEntry(pItem.Id);
                break;
            case CustomizationType.Eyes:
                asset = AllItems.AllEyes.GetEntry(pItem.Id);
                break;
            case CustomizationType.Nose:
                asset = AllItems.AllNoses.GetEntry(pItem.Id);
                break;
            case CustomizationType.Mouth:
                asset = AllItems.AllMouths.GetEntry(pItem.Id);
                break;
        }

        if (asset == null)
        {
            Debug.LogError("Loot config verification failed. Item list doesnt contain loot item " + pItem.name);
        }
    }

    /// <summary>
    /// Probes levels upward from the current StartLevel until GetSegment returns a segment with a
    /// different StartLevel; VerifyContent calls it only when a following segment exists.
    /// </summary>
    private GoldbarLootSegment GetNextSegment(GoldbarLootSegment pCurrentSegment)
    {
        int index = pCurrentSegment.StartLevel;
        GoldbarLootSegment nextSegment;
        while (true)
        {
            nextSegment = GetSegment(index + 1);
            if (nextSegment == null)
                break;

            if (nextSegment.StartLevel != pCurrentSegment.StartLevel)
                break;
            index++;
        }

        return nextSegment;
    }

    /// <summary>
    /// Unlike GetAllNotOwnedItemsUpUntilLevel, owned items stay in the list, and segments are read
    /// in their listed order.
    /// </summary>
    public List<CharacterCustomizationItem> GetItemsUpUntilLevel(int pGoldLevel, bool pIspremium)
    {
        List<CharacterCustomizationItem> itemsUpUntilLevel = new List<CharacterCustomizationItem>();
        foreach (GoldbarLootSegment segment in Segments)
        {
            if (pGoldLevel < segment.StartLevel)
            {
                continue;
            }

            if (pIspremium)
            {
                itemsUpUntilLevel.AddRange(segment.PremiumItems);
            }
            else
            {
                itemsUpUntilLevel.AddRange(segment.Items);
            }
        }

        return itemsUpUntilLevel;
    }

    /// <summary>
    /// Compares by Id and Type, not by object reference, so distinct assets with the same pair
    /// match.
    /// </summary>
    public static bool ListContainsItem(List<CharacterCustomizationItem> pList, CharacterCustomizationItem pItem)
    {
        foreach (CharacterCustomizationItem item in pList)
        {
            if (item.Id == pItem.Id && item.Type == pItem.Type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least three unowned regular items remain up to this level; premium availability
    /// does not change the result.
    /// </summary>
    public bool HasEnoughItems(int pGoldLevel, List<CharacterCustomizationItem> pOwnedItems)
    {
        List<CharacterCustomizationItem> items = GetAllNotOwnedItemsUpUntilLevel(pGoldLevel, pOwnedItems, false);
        List<CharacterCustomizationItem> premiumItems = GetAllNotOwnedItemsUpUntilLevel(pGoldLevel, pOwnedItems, true);

        return items.Count > 2;
    }
}
