/*
 * Base for states whose Activate and Deactivate do nothing unless overridden.
 */
using System;
using UnityEngine;

public abstract class State : MonoBehaviour
{
    public Action<ApplicationState> OnStateComplete;

    public virtual void Activate()
    {
    }

    public virtual void Deactivate()
    {
    }
}
