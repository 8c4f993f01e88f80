/*
 * When enabled, copies its distance and height onto the main camera's RCCCarCamera; if either the
 * camera or the component is missing, it does nothing.
 */
using UnityEngine;

public class RCCCarCameraConfig : MonoBehaviour
{
    public float distance = 10f, height = 5f;

    void Start()
    {

    }

    void OnEnable()
    {
        Camera m_Camera = Camera.main;
        if (!m_Camera)
            return;

        if (m_Camera.GetComponent<RCCCarCamera>())
        {
            m_Camera.GetComponent<RCCCarCamera>().distance = distance;
            m_Camera.GetComponent<RCCCarCamera>().height = height;
        }
    }

}
