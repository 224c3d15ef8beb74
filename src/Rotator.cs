/*
 * Spins the object about _axis at _speed degrees per second while Rotate is set. With unscaled
 * time it keeps turning when timeScale is 0, and each enable can start it at a random angle.
 */
using System;
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    Vector3 _axis;
    [SerializeField]
    float _speed = 10;

    public bool Rotate;
    public bool StartWithRandomRotation = true;
    public bool UseUnscaledDeltaTime;

    void OnEnable()
    {
        if(StartWithRandomRotation)
        {
            // The random angle replaces the whole local rotation instead of adding to it.
            transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), _axis);
        }
    }

    void Update()
    {
        if(Rotate)
        {
            if(UseUnscaledDeltaTime)
            {
                transform.Rotate(_axis, _speed * Time.unscaledDeltaTime);
            }
            else
            {
                transform.Rotate(_axis, _speed * Time.deltaTime);
            }
        }
    }
}
