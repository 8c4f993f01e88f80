// Stand-in for Fast Shadow Projector's ShadowProjector: a blob shadow/underglow whose colour and opacity are kept as state.
using UnityEngine;

public class ShadowProjector : MonoBehaviour {
    [SerializeField] Color _shadowColor = Color.black;
    [SerializeField] float _shadowOpacity = 1f;
    public Color ShadowColor { get { return _shadowColor; } set { _shadowColor = value; } }
    public float ShadowOpacity { get { return _shadowOpacity; } set { _shadowOpacity = Mathf.Clamp01(value); } }
}
