/*
 * Picks a random unlocked item for each of five customization slots, writes each one into the
 * active set and then raises OnRandomizedSet. Init must run first to supply the game data and hook
 * the click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RandomSetButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    public Action OnRandomizedSet;

    private GameData _gameData;

    public void Init(GameData pGameData)
    {
        _gameData = pGameData;
        _button.onClick.AddListener(HandleClick);
    }

    private void HandleClick()
    {
        int helmetId = GetRandomId(_gameData.AssetsData.GetUnlockedHelmetIDs(), 1);
        int attachmentId = GetRandomId(_gameData.AssetsData.GetUnlockedHelmetAttachmentIDs(), 2);
        int eyesId = GetRandomId(_gameData.AssetsData.GetUnlockedEyesIDs(), 3);
        int noseId = GetRandomId(_gameData.AssetsData.GetUnlockedNoseIDs(), 4);
        int mouthId = GetRandomId(_gameData.AssetsData.GetUnlockedMouthIDs(), 5);

        // A slot with no unlocked items gets -1 and keeps its current item, while the other slots
        // still change.
        if (helmetId >= 0)
        {
            CharacterCustomizationItem randomHelmet = _gameData.AssetsData.AllHelmets.GetEntry(helmetId);
            _gameData.SetData.UpdateActiveSet(randomHelmet);
        }
        if (attachmentId >= 0)
        {
            CharacterCustomizationItem randomHelmetAttachment = _gameData.AssetsData.AllHelmetAttachments.GetEntry(attachmentId);
            _gameData.SetData.UpdateActiveSet(randomHelmetAttachment);
        }
        if (eyesId >= 0)
        {
            CharacterCustomizationItem randomEyes = _gameData.AssetsData.AllEyes.GetEntry(eyesId);
            _gameData.SetData.UpdateActiveSet(randomEyes);
        }
        if (noseId >= 0)
        {
            CharacterCustomizationItem randomNose = _gameData.AssetsData.AllNoses.GetEntry(noseId);
            _gameData.SetData.UpdateActiveSet(randomNose);
        }
        if (mouthId >= 0)
        {
            CharacterCustomizationItem randomMouth = _gameData.AssetsData.AllMouths.GetEntry(mouthId);
            _gameData.SetData.UpdateActiveSet(randomMouth);
        }

        // Raised even when every list was empty and nothing changed.
        if (OnRandomizedSet != null)
        {
            OnRandomizedSet();
        }
    }

    /// <summary>
    /// Returns -1 for an empty list so the caller can skip that slot; otherwise the second argument
    /// is passed on to RandomItem.
    /// </summary>
    private int GetRandomId(List<int> pList, int pRandomSeed)
    {
        if (pList.Count <= 0)
        {
            return -1;
        }

        return pList.RandomItem(pRandomSeed);
    }
}
