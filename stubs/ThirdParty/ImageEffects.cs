// Stand-in for Unity Standard Assets ImageEffects BlurOptimized: a camera effect component that is only switched on and off here.
namespace UnityStandardAssets.ImageEffects {
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
}
