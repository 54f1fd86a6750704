// Stand-in for Cinemachine, written for the scripts in src/: the virtual camera's lens and Follow,
// the tracked dolly's auto-dolly switch (the MainCamera's x follows Follow's x while it is on) and
// the noise gains, held.
using UnityEngine;

namespace Cinemachine {
    public struct LensSettings {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
        public Transform Follow;
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineTrackedDolly : MonoBehaviour {
        public struct AutoDolly {
            public bool m_Enabled;
        }
        public AutoDolly m_AutoDolly;
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour {
        public float m_AmplitudeGain, m_FrequencyGain;
    }
}
