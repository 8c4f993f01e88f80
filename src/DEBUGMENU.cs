using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// In-game debug panel of named actions; entries added before the panel exists are listed when it
/// starts. Shown only in development builds.
/// </summary>
public class DEBUGMENU : MonoBehaviour {

    #region MAIN

    static DEBUGMENU _main = null;

    public static DEBUGMENU main {
        get {
            return _main;
        }
    }

    void Awake() {
        if (!_main) {
            _main = this;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
            Init();
        } else
            Destroy(gameObject);
    }

    #endregion

    [SerializeField]
    Button btnToggle;
    [SerializeField]
    GameObject pnlMenu;
    [SerializeField]
    Transform contentItems;
    [SerializeField]
    Button templateItem;

    static readonly List<string> names = new List<string>();
    static readonly Dictionary<string, UnityAction> actions = new Dictionary<string, UnityAction>();

    void Init() {
        templateItem.gameObject.SetActive(false);
        pnlMenu.SetActive(false);
        btnToggle.gameObject.SetActive(Debug.isDebugBuild);
        btnToggle.onClick.AddListener(() => { pnlMenu.SetActive(!pnlMenu.activeSelf); });
        names.ForEach(CreateItem);
    }

    /// <summary>
    /// Adding a name again replaces its action, as callers re-add entries on every scene load.
    /// </summary>
    public static void Add(string name, UnityAction action) {
        bool listed = actions.ContainsKey(name);
        actions[name] = action;
        if (listed) return;
        names.Add(name);
        if (main) main.CreateItem(name);
    }

    void CreateItem(string name) {
        Button btn = Instantiate(templateItem, contentItems);
        btn.gameObject.name = name;
        btn.gameObject.SetActive(true);
        btn.GetComponentInChildren<TextMeshProUGUI>(true).text = name;
        btn.onClick.AddListener(() => { Run(name); });
    }

    void Run(string name) {
        Debug.Log("DEBUGMENU: " + name);
        UnityAction action;
        if (actions.TryGetValue(name, out action) && action != null)
            action();
    }

}
