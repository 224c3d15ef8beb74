/*
 * Serializable settings holding a 2D speed that defaults to one on both axes.
 */
using UnityEngine;

[System.Serializable]
public class EndlessModeConfig
{
    public Vector2 Speed = Vector2.one;
}
