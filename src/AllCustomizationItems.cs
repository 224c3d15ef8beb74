/*
 * Groups every customization catalog and both color palettes in one asset, so they can be
 * referenced together.
 */
using UnityEngine;

public class AllCustomizationItems : ScriptableObject
{
    [Header("Assets")]
    public CharacterCustomizationItems AllHelmets;
    public CharacterCustomizationItems AllHelmetAttachments;
    public CharacterCustomizationItems AllEyes;
    public CharacterCustomizationItems AllNoses;
    public CharacterCustomizationItems AllMouths;

    public CharacterCustomizationColors ItemColors;
    public CharacterCustomizationColors SkinAndNoseColors;
}
