/*
 * Runs one shared modal dialog for the game: the first MESSAGE instance becomes the static main,
 * and the static helpers fill a MessageContainer and pass it to Create, which wires the buttons,
 * sets the texts and shows the window. Hide closes the window and turns off both button
 * raycasters, and Create turns them on again for the next message. Once NewVersionAvailable sets
 * permanentMessage, Create, Hide, MsgExit and InternetRestriction return early, and nothing in
 * this class clears the flag, so that message stays on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MESSAGE : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to run Awake; every static helper does nothing while it is unset.
    /// </summary>
    private static MESSAGE _main = null;
    public static MESSAGE main { get { return _main; } }

    [SerializeField] private UIWindow window;
    [SerializeField] private Button btnAccept;
    [SerializeField] private Button btnDecline;
    [SerializeField] private GraphicRaycaster grAccept;
    [SerializeField] private GraphicRaycaster grDecline;
    [SerializeField] private TextMeshProUGUI txtHeader;
        
    [SerializeField] private TextMeshProUGUI txtMessage;    
    [SerializeField] private Button btnChecking;
    [SerializeField] private Animator animatorChecking;

    /// <summary>
    /// True while the close-the-game question is open, so a second MsgExit call closes the question
    /// instead of opening it again.
    /// </summary>
    private bool msgExit;
    private bool permanentMessage;

    /// <summary>
    /// Texts and callbacks for one dialog; a null actionDecline hides the decline button, and a
    /// null textHeader shows the header "MESSAGE".
    /// </summary>
    public class MessageContainer {
        public string textMessage;
        public string textHeader;
        public UnityEngine.Events.UnityAction actionApply;
        public UnityEngine.Events.UnityAction actionDecline;
    }

    void Awake() {
        // A second instance destroys only this component, not its GameObject.
        if (!_main) { _main = this; }
        else { Destroy(this); }
    }

    // Escape (the Android back button) in the menu asks to close the game.
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && CORE.InMenu) MsgExit();
    }

    private void Create(MessageContainer message) {        
        // A permanent message can't be replaced.
        if (permanentMessage) { return; }
        btnChecking.gameObject.SetActive(false);
        btnAccept.gameObject.SetActive(true);
        grAccept.enabled = true;        
        // Clearing first stops callbacks from the previous message firing as well.
        btnAccept.onClick.RemoveAllListeners();
        btnAccept.onClick.AddListener(() => {
            // The window is hidden before the callback runs, so a callback that opens a new
            // message isn't hidden right after it appears.
            Hide();
            if (message.actionApply != null) message.actionApply();
        });
        btnDecline.gameObject.SetActive(message.actionDecline != null);
        grDecline.enabled = message.actionDecline != null;
        if (message.actionDecline != null) {
            // Listeners are reset only when there is a decline action; otherwise the button is
            // hidden and can't be clicked.
            btnDecline.onClick.RemoveAllListeners();
            btnDecline.onClick.AddListener(() => {
                Hide();
                message.actionDecline();
            });
        }
        txtHeader.text = message.textHeader != null ? message.textHeader : "MESSAGE";
        txtMessage.text = message.textMessage;
        window.Show();
    }    

    public static void Show(MessageContainer message) {        
        if (!main) return;
        main.Create(message);
    }

    public static void Hide() {
        if (!main) return;
        if (main.permanentMessage) { return; }
        main.window.Hide();
        main.grAccept.enabled = false;
        main.grDecline.enabled = false;
    }

    public static void InternetRestriction(bool isActive) {
        Debug.LogWarning("InternetRestriction");
        if (!main) return;
        if (main.permanentMessage) { return; }
        // Create shows the normal layout first, and the lines after it change that layout for the
        // connection case.
        main.Create(new MessageContainer() {
            textHeader = isActive ? "CONNECTION LOST" : "CONNECTED",
            textMessage = isActive ? $"Please check your internet connection\nto continue.\nReconnecting..." : $"Reconnected successful",
        });
        // Offline: the accept button is replaced by the checking button, whose "circle" animation
        // plays while the window stays open. Back online: the "CONNECTED" text is set but the
        // window is hidden straight away.
        main.btnAccept.gameObject.SetActive(!isActive);        
        main.btnChecking.gameObject.SetActive(isActive);
        // The accept raycaster stays off in both states.
        main.grAccept.enabled = false;
        if (isActive) {
            main.animatorChecking.Play("circle");
            main.window.Show();
        } else Hide();
    }

    public static void DisconnectedDueNetworkError() {
        if (!main) return;        
        main.Create(new MessageContainer() {
            textHeader = "DISCONNECTED",
            textMessage = $"Connection with server failed, try again.",
        });
    }

    public static void DisconnectedDueInactivityTimeOut() {
        if (!main) return;        
        main.Create(new MessageContainer() {
            textHeader = "DISCONNECTED",
            textMessage = $"Connection timed out after 60 seconds of inactivity.\nTry again.",
        });
    }

    public static void MsgServersAreOnMaintenance() {
        if (!main) return;        
        main.Create(new MessageContainer() {
            textHeader = "DISCONNECTED",
            textMessage = $"Servers are on maintenance. Try again later.",
        });
    }

    public static void MsgExit() {
        if (!main) return;
        if (main.permanentMessage) { return; }
        // A first call asks the question; a second call while it is open, such as Escape again,
        // hides it and answers no.
        if (!main.msgExit) {
            main.msgExit = true;
            MESSAGE.Show(new MessageContainer() {
                textMessage = "Close the game?",
                actionApply = () => {                    
                    LOADING.Show(() => {
                        // The flag is cleared in both answers so that the question can be asked
                        // again.
                        Application.Quit();
                        main.msgExit = false;
                    });
                },
                actionDecline = () => {
                    main.msgExit = false;
                }
            });
        } else {
            Hide();
            main.msgExit = false;
        }
    }

    public static void NewVersionAvailable() {        
        if (!main) return;
        main.Create(new MessageContainer() {
            textHeader = "New version",
            textMessage = "New version is available,\nplease update to continue playing.\nThanks!",
            actionApply = RateSystem.OpenAppInMarket
        });
        // Set after Create, so this message itself is still shown; after this, all later messages
        // and hides are refused.
        main.permanentMessage = true;
        AnalyticsAssistant.LogEvent(
            "message",
            "new_version",
            1
        );
    }

}
