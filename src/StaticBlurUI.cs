/*
 * Shows a frozen, blurred snapshot of the screen in a RawImage. RenderBlur starts a coroutine
 * that, after a fixed update, points the StaticBlurUICamera at a new RenderTexture sized by
 * quality and enables its blur for one frame. It then detaches the camera, leaving the texture as
 * a still image. Without a blur camera a 75% black overlay is shown instead. Either way the
 * optional callback runs once the image is visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class StaticBlurUI : MonoBehaviour
{
    [SerializeField] private RawImage rawImage;
    [SerializeField] private bool startRenderOnEnable;
    [SerializeField] private bool stopRenderOnDisable;
    
    private Coroutine blurNumerator;
    private float renderTime;
    private RenderTexture renderTexture;

    private void OnEnable()
    {
        if (startRenderOnEnable)
        {
            RenderBlur(1);
        }
    }
    private void OnDisable()
    {
        if (stopRenderOnDisable)
        {
            StopBlur();
        }
    }

    public void RenderBlur(float quality = 1, UnityAction postAction = null)
    {
        if (StaticBlurUICamera.main)
        {
            blurNumerator = StartCoroutine(RenderBlurNumerator(quality, postAction));
        }
        else
        {
            rawImage.color = new Color(0, 0, 0, 0.75f);
            rawImage.enabled = true;

            if(postAction != null)
            {
                postAction();
            }
        }
    }
    public void RenderBlur(UnityAction postAction)
    {
        // Without a blur camera the quality is unused: the other overload falls back to the overlay.
        RenderBlur(StaticBlurUICamera.main ? StaticBlurUICamera.main.ImageQuality : 1, postAction);
    }

    public void StopBlur()
    {
        rawImage.enabled = false;
        // Only a started render has a coroutine and texture to release.
        if (blurNumerator == null) return;

        StopCoroutine(blurNumerator);
        rawImage.texture = null;
        Destroy(renderTexture);
        Debug.Log("Blur stopped");
    }
    private IEnumerator RenderBlurNumerator(float quality = 1f, UnityAction call = null)
    {
        // Waits for a fixed update before capturing.
        yield return new WaitForFixedUpdate();

        renderTime = Time.realtimeSinceStartup;

        // Kept hidden (alpha 0) until the capture is done.
        rawImage.color = new Color(1, 1, 1, 0);
        // Quality scales the resolution: 0.5 on 1920x1080 gives a 960x540 texture. The texture of
        // an earlier render is released first.
        Destroy(renderTexture);
        renderTexture = new RenderTexture((int)(Screen.width * quality), (int)(Screen.height * quality), 24);
        StaticBlurUICamera.main.CameraMain.targetTexture = renderTexture;
        rawImage.texture = renderTexture;
        
        StaticBlurUICamera.main.BlurOptimized.enabled = true;

        // Gives the camera one frame to render into the texture with the blur on.
        yield return null;

        StaticBlurUICamera.main.BlurOptimized.enabled = false;
        // Detaching the target keeps the last blurred frame in the texture.
        StaticBlurUICamera.main.CameraMain.targetTexture = null;

        rawImage.color = new Color(1, 1, 1, 1);
        rawImage.enabled = true;

        if (call != null)
        {
            call();
        }

        renderTime = Time.realtimeSinceStartup - renderTime;
        // The FPS figure is the inverse of the render time, so 0.02 s logs as 20 msec, ~50 FPS.
        Debug.Log("Render finished in " + renderTime * 1000f + " msec. ~" + (int)(1f / renderTime) + " FPS");
    }
}
