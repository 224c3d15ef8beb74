/*
 * Lists block prefabs, which can be found by objective type or by letter.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blocks : ScriptableObject
{
    public List<Block> Entries;

    /// <summary>
    /// Returns the first entry with a matching objective type, or null.
    /// </summary>
    public Block GetBlock(BlockObjectiveType pBlockObjectivesType)
    {
        foreach(Block entry in Entries)
        {
            if(entry.BlockObjectiveType == pBlockObjectivesType)
            {
                return entry;
            }

        }
        return null;
    }

    /// <summary>
    /// Compares each block's letter by exact, case-sensitive string equality.
    /// </summary>
    public bool ContainsLetter(string pLetter)
    {
        foreach(Block entry in Entries)
        {
            if(entry.Letter == pLetter)
            {
                return true;
            }
        }
        return false;
    }
}
