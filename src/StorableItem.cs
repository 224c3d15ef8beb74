/*
 * Serializable record pairing a CustomizationType with a numeric id and a name.
 */
using System;

[Serializable]
public class StorableItem
{
    public CustomizationType Type;
    public int Id;
    public string Name;
}
