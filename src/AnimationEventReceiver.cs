/*
 * Relays the string given to HandleEvent to the OnEventReceived handler, if one is set.
 */
using System;
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour
{
    public Action<string> OnEventReceived;
    public void HandleEvent(string pText)
    {
        if (OnEventReceived != null)
        {
            OnEventReceived(pText);
        }
    }
}
