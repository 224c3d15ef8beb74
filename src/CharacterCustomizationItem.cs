/*
 * Marks a customization prefab with its part type, id, unlock code, default color index and menu
 * display settings.
 */
using System;
using UnityEngine;

public class CharacterCustomizationItem : MonoBehaviour
{
    public CustomizationType Type;
    public int Id;
    public string UnlockCode;
    public int DefaultColorIndex;
    public bool IsEmptyAsset;

    [Header("Menu settings")]
    public float MenuOffset;
    public Vector3 MenuRotation;
    public float MenuScale = 1;
}
