// The social and cloud-save windows (laid out by UISettings): asking for and sending lives (state Lives_AskSendLives, one
// friend element per Facebook friend who plays), the lives inbox (state Lives_Inbox: one element for the asks, one for
// every five lives received, with the senders' photos), in 04-Environment; the cloud-save choice (state
// Cloud_Save_Synchronization: cloud and local level and coins, load either) and its confirmation (state
// Cloud_Save_Confirm_Load: code field, OK, Cancel), in 02-Splash and 04-Environment; the Google Play button of the settings.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

/// <summary>
/// Registers seven prefab builders by resource path. Three paths are constants used both to
/// register and to load: AskSendLives loads FriendPrefab, the inbox loads InboxElementPrefab, and
/// the inbox element loads PhotoPrefab. Each of these loads takes the controller component from the
/// loaded root.
/// </summary>
public static class Social
{
    const string FriendPrefab = "UI/Environment/FriendSelect";
    const string InboxElementPrefab = "UI/Environment/LivesInboxElement";
    const string PhotoPrefab = "UI/Environment/PlayerPhoto";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/AskSendLives", BuildAskSendLives);
        EngineHost.RegisterPrefab(FriendPrefab, BuildFriend);
        EngineHost.RegisterPrefab("UI/Environment/LivesInbox", BuildInbox);
        EngineHost.RegisterPrefab(InboxElementPrefab, BuildInboxElement);
        EngineHost.RegisterPrefab(PhotoPrefab, BuildPhoto);
        EngineHost.RegisterPrefab("UI/Common/CloudSync", BuildSync);
        EngineHost.RegisterPrefab("UI/Common/ConfirmLoad", BuildConfirmLoad);
    }

    static GameObject BuildAskSendLives()
    {
        // One window serves both asking and sending. Each mode has its own title, info text and
        // button text, and all of them are kept on the view and share one AskSend button.
        var root = Window("AskSendLives", EnumWindowName.Lives_AskSendLives);
        var window = Child(root, "Window");
        var view = root.AddComponent<AskSendLivesViewController>();
        view.requestLivesTitleText = Label(window, "AskTitle", "Ask for lives");
        view.sendLivesTitleText = Label(window, "SendTitle", "Send lives");
        view.requestLivesSlotText = Label(window, "AskInfo", "");
        view.sendLivesSlotText = Label(window, "SendInfo", "");
        view.selectAllFriendsButton = Button(window, "SelectAll", "Select all");
        view.selectAllFriendsCheckIcon = Child(view.selectAllFriendsButton.gameObject, "Check").AddComponent<Image>();
        view.friendListLayoutGroup = Child(window, "Friends").transform;
        // GetComponent on the loaded root needs FriendSelectLayoutElementViewController on the
        // root itself, which BuildFriend adds there; if it sat only on a child, the call would
        // return null.
        view.friendSelectButtonPrefab = Resources.Load<GameObject>(FriendPrefab).GetComponent<FriendSelectLayoutElementViewController>();
        // The button sits on an unlabelled child, and its ask and send texts are added separately
        // below it.
        view.askSendLifeButton = Button(Child(window, "AskSend"));
        view.requestLivesButtonText = Label(view.askSendLifeButton.gameObject, "AskText", "Ask");
        view.sendLivesButtonText = Label(view.askSendLifeButton.gameObject, "SendText", "Send");
        view.okButton = Button(window, "OK", "OK");
        view.closeButton = Button(window, "Close", "X");
        return root;
    }

    // One friend: tap to select; name, level, avatar.
    static GameObject BuildFriend()
    {
        var root = new GameObject("Friend");
        var view = root.AddComponent<FriendSelectLayoutElementViewController>();
        // A Button with no label makes the friend's root itself the tap target.
        view.selectButton = Button(root);
        view.nameText = Label(root, "Name", "");
        view.levelText = Label(root, "Level", "");
        view.checkIcon = Child(root, "Check").AddComponent<Image>();
        // RawImage shows a Texture, whereas Image needs a Sprite.
        view.avatarImage = Child(root, "Avatar").AddComponent<RawImage>();
        return root;
    }

    static GameObject BuildInbox()
    {
        var root = Window("LivesInbox", EnumWindowName.Lives_Inbox);
        var window = Child(root, "Window");
        Label(window, "Title", "Inbox");
        var view = root.AddComponent<LivesInboxViewController>();
        view.inboxListParent = Child(window, "Messages").transform;
        // Same pattern as the friend prefab: LivesInboxLayoutElementViewController must be on the
        // element's root, as BuildInboxElement places it.
        view.livesInboxLayoutElementPrefab = Resources.Load<GameObject>(InboxElementPrefab).GetComponent<LivesInboxLayoutElementViewController>();
        view.closeButton = Button(window, "Close", "X");
        return root;
    }

    // Asks (send lives back) or lives received (accept), with the message and the senders' photos.
    static GameObject BuildInboxElement()
    {
        var root = new GameObject("Message");
        var view = root.AddComponent<LivesInboxLayoutElementViewController>();
        view.messageText = Label(root, "Text", "");
        view.playerListLayoutGroup = Child(root, "Players").transform;
        // Senders' photos come from the photo prefab, whose root carries
        // PlayerPhotoLayoutElementViewController, and go into the Players container.
        view.playerPhotoPrefab = Resources.Load<GameObject>(PhotoPrefab).GetComponent<PlayerPhotoLayoutElementViewController>();
        // Sending and receiving each get their own group, with a button and a count text.
        view.sendLivesParent = Child(root, "SendLives").transform;
        view.sendLifeButton = Button(view.sendLivesParent.gameObject, "Send", "Send");
        view.sendLifeCountText = Label(view.sendLivesParent.gameObject, "Count", "");
        view.receiveLivesParent = Child(root, "ReceiveLives").transform;
        view.receiveLifeButton = Button(view.receiveLivesParent.gameObject, "Accept", "Accept");
        view.receiveLifeCountText = Label(view.receiveLivesParent.gameObject, "Count", "");
        return root;
    }

    static GameObject BuildPhoto()
    {
        var root = new GameObject("Photo");
        var view = root.AddComponent<PlayerPhotoLayoutElementViewController>();
        // A placeholder Image sits beside the avatar RawImage.
        view.placeholderImage = Child(root, "Placeholder").AddComponent<Image>();
        view.avatarImage = Child(root, "Avatar").AddComponent<RawImage>();
        return root;
    }

    static GameObject BuildSync()
    {
        var root = Window("CloudSync", EnumWindowName.Cloud_Save_Synchronization);
        var window = Child(root, "Window");
        Label(window, "Title", "Which progress do you keep?");
        var view = root.AddComponent<SynchronizationWindowView>();
        view.buttonClose = Button(window, "Close", "X");
        // Two mirrored panels, Cloud and Local, each with a level, coins and its own Load button.
        var cloud = Child(window, "Cloud");
        Label(cloud, "Caption", "Cloud");
        view.textCloudLevel = Label(cloud, "Level", "");
        view.textCloudCoin = Label(cloud, "Coins", "");
        view.buttonCloudLoad = Button(cloud, "Load", "Load");
        var local = Child(window, "Local");
        Label(local, "Caption", "This device");
        view.textLocalLevel = Label(local, "Level", "");
        view.textLocalCoin = Label(local, "Coins", "");
        view.buttonLocalLoad = Button(local, "Load", "Load");
        // The controller is added after the view it works with.
        root.AddComponent<SynchronizationWindowViewController>();
        return root;
    }

    static GameObject BuildConfirmLoad()
    {
        var root = Window("ConfirmLoad", EnumWindowName.Cloud_Save_Confirm_Load);
        var window = Child(root, "Window");
        Label(window, "Message", "This replaces the progress on this device. Type SOLLERIO to confirm.");
        var view = root.AddComponent<ConfirmLoadView>();
        // Built like the date setter's fields but with no character validation, so any text can be
        // typed into the code field.
        var code = Child(window, "Code", typeof(RectTransform));
        code.AddComponent<Image>();
        view.inputField = code.AddComponent<InputField>();
        // The text component is a private serialized field of InputField, so it is set by name.
        EngineHost.SetField(view.inputField, "m_TextComponent", Label(code, "Text", ""));
        view.buttonOK = Button(window, "OK", "OK");
        view.buttonCancel = Button(window, "Cancel", "Cancel");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<ConfirmLoadViewController>();
        return root;
    }

    // The settings' Google Play button: its toggle shows signed in or out.
    public static void GpgsButton(GameObject window)
    {
        // Called from the settings window. ActivateObjectOnToggle on the button switches between
        // the SignedIn and SignedOut labels.
        var button = Button(window, "GooglePlay", "Google Play");
        var view = button.gameObject.AddComponent<GpgsButtonViewController>();
        view.button = button;
        view.gpgsToggle = button.gameObject.AddComponent<ActivateObjectOnToggle>();
        view.gpgsToggle.activeGameObject = Label(button.gameObject, "SignedIn", "Signed in").gameObject;
        view.gpgsToggle.inActiveGameObject = Label(button.gameObject, "SignedOut", "Signed out").gameObject;
    }
}
