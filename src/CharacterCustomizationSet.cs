/*
 * Describes one character look as an item id and a palette color index per slot, plus a face color
 * index, and offers a field-by-field comparison, a debug log dump and a setter that puts an item
 * into its slot.
 */
using UnityEngine;

public class CharacterCustomizationSet
{
	public int HelmetId;
	public int HelmetColorIndex;
	public int HelmetAttachmentId;
	public int HelmetAttachmentColorIndex;
	public int EyesId;
	public int EyesColorIndex;
	public int NoseId;
	public int NoseColorIndex;
	public int MouthId;
	public int MouthColorIndex;
	public int FaceColorIndex;
	public CharacterCustomizationSet()
	{
	}

	/// <summary>
	/// This overloads rather than overrides object.Equals, so == and collections that call
	/// object.Equals do not use it. A null argument throws.
	/// </summary>
	public bool Equals(CharacterCustomizationSet pOtherSet)
	{
		return HelmetId == pOtherSet.HelmetId 
			&& HelmetColorIndex == pOtherSet.HelmetColorIndex
			&& HelmetAttachmentId == pOtherSet.HelmetAttachmentId
			&& HelmetAttachmentColorIndex == pOtherSet.HelmetAttachmentColorIndex
			&& EyesId == pOtherSet.EyesId
			&& EyesColorIndex == pOtherSet.EyesColorIndex
			&& NoseId == pOtherSet.NoseId
			&& NoseColorIndex == pOtherSet.NoseColorIndex
			&& MouthId == pOtherSet.MouthId
			&& MouthColorIndex == pOtherSet.MouthColorIndex
			&& FaceColorIndex == pOtherSet.FaceColorIndex;
	}

	public void Print()
    {
		Debug.Log("Helmet: " + HelmetId + "\nHelmet: " + HelmetId + "\nHelmetColorIndex: " + HelmetColorIndex
			+ "\nHelmetAttachmentId: " + HelmetAttachmentId + "\nHelmetAttachmentColorIndex: " + HelmetAttachmentColorIndex
			+ "\nEyesId: " + EyesId + "\nEyesColorIndex: " + EyesColorIndex
			+ "\nNoseId: " + NoseId + "\nNoseColorIndex: " + NoseColorIndex
			+ "\nMouthId: " + MouthId + "\nMouthColorIndex: " + MouthColorIndex
			+ "\n");
    }

	/// <summary>
	/// Placing an item also resets that slot's color to the item's default. For example, an Eyes
	/// item with Id 4 and DefaultColorIndex 2 sets EyesId 4 and EyesColorIndex 2. FaceColorIndex is
	/// never touched, and an unmatched type leaves the set unchanged.
	/// </summary>
	internal void SetItem(CharacterCustomizationItem pItem)
	{
		switch (pItem.Type)
		{
			case CustomizationType.Helmet:
				HelmetId = pItem.Id;
				HelmetColorIndex = pItem.DefaultColorIndex;
				break;
			case CustomizationType.HelmetAttachment:
				HelmetAttachmentId = pItem.Id;
				HelmetAttachmentColorIndex = pItem.DefaultColorIndex;
				break;
			case CustomizationType.Eyes:
				EyesId = pItem.Id;
				EyesColorIndex = pItem.DefaultColorIndex;
				break;
			case CustomizationType.Nose:
				NoseId = pItem.Id;
				NoseColorIndex = pItem.DefaultColorIndex;
				break;
			case CustomizationType.Mouth:
				MouthId = pItem.Id;
				MouthColorIndex = pItem.DefaultColorIndex;
				break;
		}
	}
}
