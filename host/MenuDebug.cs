using UnityEngine;
using static Inspector;
using static JalleLix.Tools.Enum;

/// <summary>
/// DEBUGAUTOTESTS lives with the persistent managers (its coroutines and chosen mode outlast
/// scene loads); DelegatesMenu is the menu scene's, re-adding its DEBUGMENU entries on each load.
/// </summary>
public static partial class SceneLauncher {
    static partial void Debug(Transform core, Transform canvas) {
        var auto = Obj("DEBUGAUTOTESTS", core, typeof(DEBUGAUTOTESTS)).GetComponent<DEBUGAUTOTESTS>();
        Set(auto, "delay", 3f);
        Set(auto, "testAI", Activation.OFF);
        Set(auto, "randomCar", Activation.OFF);
        Set(auto, "mode", GameMode.CLASSIC_OFFLAIN);
    }
}

public static partial class SceneMenu {
    static partial void Debug(Transform canvas) {
        Obj("DelegatesMenu", null, typeof(DelegatesMenu));
    }
}
