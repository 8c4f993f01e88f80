/*
 * Gives StaticBlurUI access to the blur camera, its BlurOptimized effect and a 0 to 1 resolution
 * scale. RequireComponent keeps both components present.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(BlurOptimized))]
public class StaticBlurUICamera : MonoBehaviour
{
    private static StaticBlurUICamera _main;
    public static StaticBlurUICamera main
    {
        get { return _main; }
    }

    private Camera cameraMain;
    private BlurOptimized blurOptimized;
    [Range(0f, 1f)]
    [SerializeField] private float _imageQuality = 1f;

    private void Awake()
    {
        // The first instance is shared; later copies remove only this component.
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }
    private void Start()
    {
        Init();
    }
    private void Init()
    {
        // Fetched in Start, so CameraMain and BlurOptimized are null until then.
        cameraMain = GetComponent<Camera>();
        blurOptimized = GetComponent<BlurOptimized>();
    }

    public Camera CameraMain
    {
        get
        {
            return cameraMain;
        }
    }
    public BlurOptimized BlurOptimized
    {
        get
        {
            return blurOptimized;
        }
    }
    public float ImageQuality
    {
        get
        {
            return _imageQuality;
        }
    }
}
