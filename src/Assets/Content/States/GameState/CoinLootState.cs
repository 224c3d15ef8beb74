/*
 * Runs the coin loot screen: on activation it takes up to three of the player's current loot boxes
 * in shuffled order, marks which are premium through the loot config and plays them in the loot
 * scene. Opening a box unlocks and highlights that item, and the scene's finish moves the app to
 * Customize. A premium click opens the IAP shop; when it closes with premium access (the Premium
 * payment model or the UnlockSave package), the state replays itself so the scene can show the
 * unlocked option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Content.States.GameState
{
    public class CoinLootState : State
    {
        [SerializeField]
        private GoldbarLootConfig _lootConfig;
        [SerializeField]
        private CoinLootScene _lootScene;
        private GameData _gameData;
        private IAPShopUI _premiumPopupUI;

        /// <summary>
        /// Must be called before Activate; it also checks the loot config, logging any content
        /// problems.
        /// </summary>
        public void Init(GameData pData)
        {
            _lootConfig.VerifyContent();
            _gameData = pData;
            _premiumPopupUI = FindObjectOfType<IAPShopUI>();
            _lootScene.OnPremiumClicked += HandlePremiumClicked;
        }

        /// <summary>
        /// Clicks on the loot scene stay disabled until the shop reports that it has closed.
        /// </summary>
        private void HandlePremiumClicked()
        {
            _premiumPopupUI.Show();
            _premiumPopupUI.OnClosed += HandlePremiumPopupClosed;

            _lootScene.DisableClick();
        }

        private void HandlePremiumPopupClosed()
        {
            // Premium access detaches the scene handlers before Activate, because Activate
            // attaches them again and would otherwise register them twice.
            if (_gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium || _gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.UnlockSave))
            {
                _lootScene.OnFinished -= HandleFinished;
                _lootScene.OnOpenedBox -= HandleOpenedBox;

                Activate();
            }

            _lootScene.EnableClick();

            // Detached on every close, so each HandlePremiumClicked is paired with exactly one
            // close handler.
            _premiumPopupUI.OnClosed -= HandlePremiumPopupClosed;
        }

        public override void Activate()
        {
            base.Activate();

            // Only indices 0 to 2 are read; more boxes are ignored, and with fewer the missing
            // slots stay null and not premium.
            List<CharacterCustomizationItem> items = _gameData.AssetsData.GetCurrentLootBoxes();
            items.Shuffle();
            CharacterCustomizationItem item0 = null;
            bool item0Premium = false;

            CharacterCustomizationItem item1 = null;
            bool item1Premium = false;

            CharacterCustomizationItem item2 = null;
            bool item2Premium = false;

            for (int i = 0; i < items.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        item0 = items[i];
                        item0Premium = _lootConfig.IsPremiumItem(item0);
                        break;
                    case 1:
                        item1 = items[i];
                        item1Premium = _lootConfig.IsPremiumItem(item1);

                        break;
                    case 2:
                        item2 = items[i];
                        item2Premium = _lootConfig.IsPremiumItem(item2);
                        break;
                }
            }

            // Save counts as unlocked under the Premium payment model or when the UnlockSave
            // package has been bought.
            bool hasUnlockedSave = _gameData.ApplicationData.GetPaymentModel() == PaymentModel.Premium;

            if (!hasUnlockedSave)
            {
                if (_gameData.ApplicationData.GetPurchasedPackages().Contains(Packages.UnlockSave))
                {
                    hasUnlockedSave = true;
                }
            }

            _lootScene.Play(item0, item0Premium, item1, item1Premium, item2, item2Premium, hasUnlockedSave);

            // Handlers are attached after Play and removed again in HandleFinished or before a
            // replay.
            _lootScene.OnFinished += HandleFinished;
            _lootScene.OnOpenedBox += HandleOpenedBox;
        }

        /// <summary>
        /// Opening one box clears the whole current loot list, not only the opened item.
        /// </summary>
        private void HandleOpenedBox(CharacterCustomizationItem pItem)
        {
            _gameData.AssetsData.UnlockItem(pItem);
            _gameData.AssetsData.SetHighlightedItem(pItem);
            _gameData.AssetsData.ClearCurrentLootBoxes();
        }

        /// <summary>
        /// Detaches both handlers before finishing so a later Activate starts with one subscription
        /// each.
        /// </summary>
        private void HandleFinished()
        {
            _lootScene.OnFinished -= HandleFinished;
            _lootScene.OnOpenedBox -= HandleOpenedBox;

            OnStateComplete(ApplicationState.Customize);
        }
    }
}
