/*
 * Holds an ordered color palette that the customization color indices point into.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCustomizationColors : ScriptableObject
{
    public List<Color> Colors;
}
