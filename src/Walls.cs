/*
 * A ScriptableObject that only holds a list of Wall entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Walls : ScriptableObject
{
    public List<Wall> Entries;
}
