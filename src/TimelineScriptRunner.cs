/*
 * Fires the inspector-assigned ToRunOnEnable event every time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class TimelineScriptRunner : MonoBehaviour {

    public UnityEvent ToRunOnEnable;

    void OnEnable()
    {
        ToRunOnEnable.Invoke();
    }
}
