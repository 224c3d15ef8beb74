/*
 * Shakes a Cinemachine virtual camera by raising its Perlin noise amplitude for a set duration.
 * Update measures its own frame delta from realtimeSinceStartup, so the shake runs down even while
 * timeScale is 0. Shake stops any running shake first, so a new call restarts the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class VCamShake : MonoBehaviour
{
    [SerializeField]
    float _duration = 0.2f;
    [SerializeField]
    float _amplitude = 0.5f;

    CinemachineVirtualCamera _vcam;
    CinemachineBasicMultiChannelPerlin _noise;

    float _timeAtCurrentFrame;
    float _timeAtLastFrame;
    float _fakeDelta;

    public bool TestIt;

    void Awake()
    {
        _vcam = GetComponent<CinemachineVirtualCamera>();
        if (_vcam == null)
        {
            Debug.LogError("No virtual camera attached");
        }
        _noise = _vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        if (_noise == null)
        {
            Debug.LogError("No nosie on virtual camera");
        }
        _noise.m_AmplitudeGain = 0f;
    }


    void Update()
    {
        _timeAtCurrentFrame = Time.realtimeSinceStartup;
        // On the first frame _timeAtLastFrame is 0, so the delta equals the whole time since
        // startup.
        _fakeDelta = _timeAtCurrentFrame - _timeAtLastFrame;
        _timeAtLastFrame = _timeAtCurrentFrame;

        // TestIt is an inspector toggle that fires one shake of _duration and then clears itself.
        if (TestIt)
        {
            TestIt = false;
            Shake(_duration);
        }
    }

    public void Shake(float duration)
    {
        StopAllCoroutines();
        StartCoroutine(ShakeRoutine(duration));
    }

    IEnumerator ShakeRoutine(float duration)
    {
        while (duration > 0)
        {
            _noise.m_AmplitudeGain = _amplitude;
            // For example, a 0.2 second shake at 60 frames per second lasts about 12 frames.
            duration -= _fakeDelta;
            yield return null;
        }
        _noise.m_AmplitudeGain = 0f;
    }
}
