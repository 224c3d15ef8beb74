/*
 * On two matched device model identifiers, or when _testAsIphoneX is set, switches the
 * AspectRatioFitter to fit in its parent with the screen aspect capped at _maxAspect. On other
 * devices the fitter keeps its configuration.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AspectRatioFitter))]
public class MaxAspect : MonoBehaviour
{
    private AspectRatioFitter _fitter;

    [SerializeField]
    private float _maxAspect = 2;

    [SerializeField]
    private bool _testAsIphoneX;

    private void Awake()
    {
        // Lowercased so the model string matches the lowercase identifiers checked below.
        string device = SystemInfo.deviceModel.ToLower();
        device = device.Trim();
        bool isIphoneX = false;

        //Physical
        if (device.Contains("iphone10,6") || device.Contains("iphone10,3"))
            isIphoneX = true;

        if (isIphoneX || _testAsIphoneX)
        {
            _fitter = GetComponent<AspectRatioFitter>();
            _fitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;

            var aspect = (float)Screen.width / Screen.height;
            // E.g. a 2436x1125 screen gives 2.165, which the default cap reduces to 2.
            _fitter.aspectRatio = Mathf.Min(_maxAspect, aspect);
        }

    }
}
