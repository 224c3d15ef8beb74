// Stand-in for Cinemachine (not the real library): only what the game calls. No rendering: cameras hold their values.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        // The pipeline stages live on the camera's object; a stage the camera was set up without is added on first request.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T stage = GetComponent<T>();
            return stage != null ? stage : gameObject.AddComponent<T>();
        }
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1;
    }
}
