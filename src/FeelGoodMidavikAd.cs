/*
 * Shows a randomly chosen, localized feel-good message when the ad wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeelGoodMidavikAd : MidavikAd
{
    [SerializeField] private Text _text;
    private string _localizationPrefix = "ad.feelgood.message.";
    private int messageVariants = 30;
    private void Awake()
    {
        // Integer Random.Range excludes the maximum, so indices run from 1 to 30.
        var messageIndex = Random.Range(1, messageVariants+1);
        _text.text = I2.Loc.ScriptLocalization.Get(_localizationPrefix + messageIndex);
    }
}
