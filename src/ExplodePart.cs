/*
 * Places a part between its stored initial and final local poses using one offset value, so a
 * single number can drive an exploded view.
 */
using UnityEngine;

public sealed class ExplodePart : MonoBehaviour
{
    [SerializeField]
    private TransformParams m_finalTransform;
    [SerializeField]
    private TransformParams m_initialTransform;

    public TransformParams FinalTransform { get => m_finalTransform; set => m_finalTransform = value; }
    public TransformParams InitialTransform { get => m_initialTransform; set => m_initialTransform = value; }

    public void ApplyExplodeOffset(float offset)
    {
        Transform transf = transform;

        // Clamping keeps the part between its two poses: 1.5 acts as 1 and -0.2 as 0. At 0.5, a
        // position going from (0,0,0) to (0,2,0) ends up at (0,1,0).
        offset = Mathf.Clamp01(offset);

        transf.localPosition = Vector3.Lerp(InitialTransform.Position, FinalTransform.Position, offset);
        transf.localRotation = Quaternion.Slerp(InitialTransform.Rotation, FinalTransform.Rotation, offset);
        transf.localScale = Vector3.Lerp(InitialTransform.Scale, FinalTransform.Scale, offset);
    }

    [System.Serializable]
    public class TransformParams
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
    }
}
