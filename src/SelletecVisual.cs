/*
 * Builds the selletec's look from a customization set. For the helmet, eyes, nose and mouth it looks
 * up the item by id, falls back to the default set's entry of the same type, places the item under
 * its parent node and colors it from a palette. Helmet, eyes and mouth use the item palette, while
 * the nose and face use the skin palette. Helmet attachments are added last because they hang on
 * locators found inside the helmet that was just placed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelletecVisual : MonoBehaviour
{
    [Header("Attribute parents")]
    [SerializeField]
    Transform _helmetParent;

    [SerializeField]
    Transform _eyesParent;

    [SerializeField]
    Transform _noseParent;

    [SerializeField]
    Transform _mouthParent;


    [Header("Assets")]
    [SerializeField]
    CharacterCustomizationItems _allHelmets;
    [SerializeField]
    CharacterCustomizationItems _allHelmetAttachments;
    [SerializeField]
    CharacterCustomizationItems _allEyes;
    [SerializeField]
    CharacterCustomizationItems _allNoses;
    [SerializeField]
    CharacterCustomizationItems _allMouths;

    [Header("Default set")]
    [SerializeField]
    CharacterCustomizationItems _defaultSet;

    [Header("Colors")]
    [SerializeField]
    CharacterCustomizationColors _itemColors;
    [SerializeField]
    CharacterCustomizationColors _skinAndNose;

    public void Set(CharacterCustomizationSet pCustomizationSet)
    {
        // GetEntry logs an error and returns null for an unknown id, which triggers the fallback
        // below.
        CharacterCustomizationItem helmetItem = _allHelmets.GetEntry(pCustomizationSet.HelmetId);
        if (helmetItem == null)
        {
            helmetItem = GetDefaultItem(CustomizationType.Helmet);
        }
        Helpers.SetItemOnNode(helmetItem, _helmetParent);
        Helpers.SetColorOnItem(_helmetParent.transform, GetColor(_itemColors.Colors, pCustomizationSet.HelmetColorIndex));

        CharacterCustomizationItem eyeItem = _allEyes.GetEntry(pCustomizationSet.EyesId);
        if (eyeItem == null)
        {
            eyeItem = GetDefaultItem(CustomizationType.Eyes);
        }
        Helpers.SetItemOnNode(eyeItem, _eyesParent);
        Helpers.SetColorOnItem(_eyesParent.transform, GetColor(_itemColors.Colors, pCustomizationSet.EyesColorIndex));

        CharacterCustomizationItem noseItem = _allNoses.GetEntry(pCustomizationSet.NoseId);
        if (noseItem == null)
        {
            noseItem = GetDefaultItem(CustomizationType.Nose);
        }
        Helpers.SetItemOnNode(noseItem, _noseParent);
        Helpers.SetColorOnItem(_noseParent.transform, GetColor(_skinAndNose.Colors, pCustomizationSet.NoseColorIndex));

        CharacterCustomizationItem mouthItem = _allMouths.GetEntry(pCustomizationSet.MouthId);
        if (mouthItem == null)
        {
            mouthItem = GetDefaultItem(CustomizationType.Mouth);
        }
        Helpers.SetItemOnNode(mouthItem, _mouthParent);
        Helpers.SetColorOnItem(_mouthParent.transform, GetColor(_itemColors.Colors, pCustomizationSet.MouthColorIndex));


        // The face color reaches the head through both the eyes node and the mouth node.
        Color headColor = GetColor(_skinAndNose.Colors, pCustomizationSet.FaceColorIndex);
        Helpers.SetHeadColor(_eyesParent, headColor);
        Helpers.SetHeadColor(_mouthParent, headColor);

        AddAttachments(pCustomizationSet.HelmetAttachmentId, pCustomizationSet.HelmetAttachmentColorIndex);
    }

    /// <summary>
    /// Returns the first default set entry whose type matches, or null when the set has none of
    /// that type; the warning is logged on every fallback.
    /// </summary>
    private CharacterCustomizationItem GetDefaultItem(CustomizationType pType)
    {
        Debug.LogWarning("Getting default item for type " + pType);
        foreach (CharacterCustomizationItem item in _defaultSet.Entries)
        {
            if (item.Type == pType)
            {
                return item;
            }
        }
        Debug.Log("Found no default item of type " + pType);
        return null;
    }

    /// <summary>
    /// Any index at or past the end falls back to the first color: with five colors, index 7 gives
    /// Colors[0].
    /// </summary>
    Color GetColor(List<Color> pColors, int pColorIndex)
    {
        int colorIndex = -1;
        if (pColorIndex >= pColors.Count)
        {
            Debug.LogWarning("Invalid color index " + pColorIndex + ". Setting 0 instead");
            colorIndex = 0;
        }
        else
        {
            colorIndex = pColorIndex;
        }
        return pColors[colorIndex];
    }

    /// <summary>
    /// Adds one copy of the chosen attachment to every node under the helmet whose name contains
    /// "Attachment_Locator"; when there is no such node, nothing is added.
    /// </summary>
    void AddAttachments(int helmetAttachmentId, int helmetAttachmentColorIndex)
    {
        List<GameObject> attachPoints = new List<GameObject>();
        // The search covers the helmet parent itself plus its active children.
        Transform[] children = _helmetParent.transform.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.gameObject.name.Contains("Attachment_Locator"))
            {
                attachPoints.Add(child.gameObject);
            }
        }

        foreach (GameObject attachPoint in attachPoints)
        {
            // The lookup is repeated for each locator and yields the same item every time.
            CharacterCustomizationItem helmetAttachment = _allHelmetAttachments.GetEntry(helmetAttachmentId);
            if (helmetAttachment == null)
            {
                helmetAttachment = GetDefaultItem(CustomizationType.HelmetAttachment);
            }
            // Each copy is zeroed in the locator's local space, so it sits exactly on the locator
            // at unit scale and takes the locator's layer.
            GameObject newAttachment = Instantiate(helmetAttachment.gameObject);
            newAttachment.transform.SetParent(attachPoint.transform);
            newAttachment.transform.localPosition = Vector3.zero;
            newAttachment.transform.localRotation = Quaternion.identity;
            newAttachment.transform.localScale = Vector3.one;
            newAttachment.SetLayer(attachPoint.layer, true);
            Helpers.SetColorOnItem(newAttachment.transform, GetColor(_itemColors.Colors, helmetAttachmentColorIndex));
        }
    }
}
