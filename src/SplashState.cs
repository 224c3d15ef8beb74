/*
 * Runs the title screen. Either Init overload hooks the splash UI's start, customize, gift and
 * double logo click events; each hides the UI and reports the next application state. A server
 * message is opened on activation or on a remote settings update, at most once per instance, only
 * after Start and while active. It queues hidden gifts, then shows an information, link, gift or
 * rate popup unless the message ID was seen and always-show is off.
 */
using System;
using UnityEngine;

public class SplashState : State {
    private SplashUI _splashUI;
    private ServerMessageUI _serverMessageUI;
    private GameData _gameData;
    private SelletecRateManager _selletecRateManager;
    private bool _enableMessages;
    /// <summary>
    /// Set in Start; it stops Activate from opening a message if Activate runs before Start.
    /// </summary>
    private bool _isStarted;
    private string _messageData;
    /// <summary>
    /// Cleared by the first attempt that passes the checks, so later activations and settings
    /// updates open nothing more.
    /// </summary>
    private bool _isFirstOpen = true;

    private void Start(){
        _isStarted = true;

        RemoteSettings.Updated += HandleRemoteSettingsUpdated;
    }

    internal void Init(GameData pGameData, SelletecIAP pIAP, SelletecPushNotifications pPush, SelletecRateManager pSelletecRateMan) {
        _gameData = pGameData;
        _splashUI = FindObjectOfType<SplashUI>();
        _splashUI.OnStart += HandleStart;
        _splashUI.OnCustomize += HandleCustomize;
        _splashUI.OnLogoClickedTwice += HandleLogoClickedTwice;
        _splashUI.OnGift += HandleGiftClicked;

        _serverMessageUI = FindObjectOfType<ServerMessageUI>();

        _selletecRateManager = pSelletecRateMan;
    }

    internal void Init(GameData pGameData, SelletecIAP pIAP, SelletecRateManager pSelletecRateMan) {
        _gameData = pGameData;
        _splashUI = FindObjectOfType<SplashUI>();
        _splashUI.OnStart += HandleStart;
        _splashUI.OnCustomize += HandleCustomize;
        _splashUI.OnLogoClickedTwice += HandleLogoClickedTwice;
        _splashUI.OnGift += HandleGiftClicked;

        _serverMessageUI = FindObjectOfType<ServerMessageUI>();

        _selletecRateManager = pSelletecRateMan;
    }

    private void HandleLogoClickedTwice(){
        // Queues one specific helmet as a gift and goes to the loot state only if that item exists
        // and is still locked; otherwise the click is ignored.
        var easterEggItem = _gameData.AssetsData.GetItem(CustomizationType.Helmet, 93);

        if(easterEggItem != null
        && !_gameData.AssetsData.IsItemUnlocked(easterEggItem)){
            _gameData.GiftData.AddGiftToQueue(easterEggItem.Type, easterEggItem.Id);
            _splashUI.Hide();
            OnStateComplete(ApplicationState.GiftLoot);
        }
    }

    private void HandleGiftClicked(){
        _splashUI.Hide();
        OnStateComplete(ApplicationState.GiftLoot);
    }

    private void HandleCustomize() {
        _splashUI.Hide();
        OnStateComplete(ApplicationState.Customize);
    }

    private void HandleStart() {
        _splashUI.Hide();
        OnStateComplete(ApplicationState.Gameplay);
    }

    public override void Activate() {
        _enableMessages = true;
        OpenServerMessage();
        _splashUI.Show();
        // The count is set after OpenServerMessage, so it already includes any gifts that call
        // queued.
        _splashUI.SetGifts(_gameData.GiftData.GetAllUnopenedGifts().Count);
        base.Activate();
    }

    public override void Deactivate() {
        // Clearing the flag keeps settings updates from opening a popup while another state is
        // active.
        _enableMessages = false;
        _serverMessageUI.ForceHide();
        base.Deactivate();
    }

    private void HandleRemoteSettingsUpdated(){
        OpenServerMessage();       
    }

    private void OpenServerMessage(){
        if(!_enableMessages)
            return;

        if(!_isStarted){
            return;
        }

        // With no remote settings fetched yet, _isFirstOpen stays set, so a later Updated event
        // can still show the message.
        if(RemoteSettings.GetCount() == 0){
            return;
        }


        if(!_isFirstOpen) 
            return;

        _isFirstOpen = false;

        bool alwaysShow = RemoteSettings.GetBool("varMessageAlwaysShow");
        int messageId = RemoteSettings.GetInt("varMessageId");

        // Hidden gifts are queued whenever this point is reached, whether or not the message
        // itself is shown.
        HandleHiddenGifts();

        // Only the four handled types store the ID. The nothing type and unknown types leave it
        // unseen, so they are checked again on a later run.
        if(!_gameData.ApplicationData.HasSeenMessage(messageId) || alwaysShow){
            _messageData = RemoteSettings.GetString("varMessageData");
            string messageType = RemoteSettings.GetString("varMessageType");
            // Lower-casing lets types match regardless of case, such as Information or URL.
            messageType = messageType.ToLower();

            switch(messageType){
                case "information":
                    HandleInformationMessage();
                    _gameData.ApplicationData.StoreServerMessageID(messageId);
                break;
                case "url":
                    HandleURLMessage();
                    _gameData.ApplicationData.StoreServerMessageID(messageId);
                break;
                case "gift":
                    HandleGiftMessage();
                    _gameData.ApplicationData.StoreServerMessageID(messageId);
                break;
                case "nothing":

                break;
                case "rate":
                    HandleRateGame();
                    _gameData.ApplicationData.StoreServerMessageID(messageId);
                break;
                default:
                    Debug.LogWarning($"Unsupported message type {messageType}");
                break;
            }
        }

        // Refreshes the splash count after gifts may have been queued above.
        _splashUI.SetGifts(_gameData.GiftData.GetAllUnopenedGifts().Count);
    }

    private void HandleRateGame(){
        // A player who has already rated sees nothing, but the caller still stores the message ID.
        if(!_selletecRateManager.HasRated()){
            _serverMessageUI.Show();
            _serverMessageUI.OnActionButtonClicked += HandleRateGameClicked;
            _serverMessageUI.OnCloseButtonClicked += HandleRateGameCloseClicked;
        }
    }

    private void HandleRateGameCloseClicked(){
        _serverMessageUI.OnActionButtonClicked -= HandleRateGameClicked;
        _serverMessageUI.OnCloseButtonClicked -= HandleRateGameCloseClicked;
    }

    private void HandleRateGameClicked(){
        _selletecRateManager.ShowRateDialogue();
        _serverMessageUI.OnActionButtonClicked -= HandleRateGameClicked;
        _serverMessageUI.OnCloseButtonClicked -= HandleRateGameCloseClicked;
    }

    private void HandleGiftMessage(){
        var item = _gameData.GiftData.ParseGift(_messageData);

        if(item == null){
            Debug.LogWarning($"Handling gift message but didn't find item. Message data {_messageData}");
            return;
        }

        // A gift that is already owned is not queued and gets no popup; otherwise the action
        // button leads to the loot state.
        if(!_gameData.GiftData.OwnGift(item)){

            _gameData.GiftData.AddGiftToQueue(item.Type, item.Id);

            _serverMessageUI.OnCloseButtonClicked += HandleServerMessageClose;
            _serverMessageUI.OnActionButtonClicked += HandleGiftActionButtonClicked;
            _serverMessageUI.Show();
        }
    }

    private void HandleHiddenGifts(){
        string allHiddenGifts = RemoteSettings.GetString("varMessageHiddenGifts");

        // Empty text or the word nothing means no hidden gifts. Otherwise each comma-separated
        // entry is parsed on its own, so two entries mean two parse attempts. Entries that fail
        // are logged and skipped.
        if(string.IsNullOrEmpty(allHiddenGifts) || allHiddenGifts == "nothing") return;

        string[] hiddenGifts = allHiddenGifts.Split(',');

        foreach(string hiddenGift in hiddenGifts){
            var item = _gameData.GiftData.ParseGift(hiddenGift);

            if(item == null){
                Debug.LogWarning($"Handling hidden gift message but didn't find item. Message data {allHiddenGifts}");
                continue;
            }

            if(!_gameData.GiftData.OwnGift(item)){
                _gameData.GiftData.AddGiftToQueue(item.Type, item.Id);
            }
        }
    }

    private void HandleGiftActionButtonClicked() {
        _serverMessageUI.OnCloseButtonClicked -= HandleServerMessageClose;
        _serverMessageUI.OnActionButtonClicked -= HandleGiftActionButtonClicked;
        _splashUI.Hide();
        OnStateComplete(ApplicationState.GiftLoot);
    }

    /// <summary>
    /// Shared cleanup for the close button and the information popup's action button. It removes
    /// each handler that the information, link and gift popups add; removing a delegate that was
    /// never added has no effect.
    /// </summary>
    private void HandleServerMessageClose(){
        _serverMessageUI.OnActionButtonClicked -= HandleURLButtonClicked;
        _serverMessageUI.OnActionButtonClicked -= HandleGiftActionButtonClicked;
        _serverMessageUI.OnCloseButtonClicked -= HandleServerMessageClose;
        _serverMessageUI.OnActionButtonClicked -= HandleServerMessageClose;
    }

    private void HandleURLMessage(){
        _serverMessageUI.OnActionButtonClicked += HandleURLButtonClicked;
        _serverMessageUI.OnCloseButtonClicked += HandleServerMessageClose;
        _serverMessageUI.Show();
    }

    private void HandleURLButtonClicked(){
        _serverMessageUI.OnCloseButtonClicked -= HandleServerMessageClose;
        _serverMessageUI.OnActionButtonClicked -= HandleURLButtonClicked;
        // For url messages the message data is the link to open.
        Application.OpenURL(_messageData);
    }

    private void HandleInformationMessage(){
        _serverMessageUI.OnCloseButtonClicked += HandleServerMessageClose;
        // On an information popup both buttons only dismiss it, so both run the same cleanup.
        _serverMessageUI.OnActionButtonClicked += HandleServerMessageClose;
        _serverMessageUI.Show();
    }
}
