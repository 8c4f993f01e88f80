using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Scene 2: the derby match (filled in by the match issue).
/// </summary>
public static class SceneGame {
    public static void Build() {
        Obj("CheckLevel", null, typeof(CheckLevel));
        HostSetup.Finish();
    }
}
