using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game camera settings: distance, height and angle sliders for the followed car, saved per car
/// in CARS.Camera; reset returns the car to the default camera.
/// </summary>
public class UI_GAME_SETTINGS : MonoBehaviour {

    #region MAIN

    static UI_GAME_SETTINGS _main = null;
    public static UI_GAME_SETTINGS main { get { return _main; } }

    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }

    #endregion

    #region Settings

    [SerializeField] GameObject pnlSettings;
    [SerializeField] Button btnOpen;
    [SerializeField] Button btnClose;
    [SerializeField] Button btnReset;

    [SerializeField] Slider sliderDistance;
    [SerializeField] Slider sliderHeight;
    [SerializeField] Slider sliderAngle;

    #endregion

    bool loading;
    bool defaultsTaken;
    float defaultDistance, defaultHeight, defaultAngle;

    void Start() {
        btnOpen.onClick.AddListener(() => { pnlSettings.SetActive(true); LoadCameraSliders(); });
        btnClose.onClick.AddListener(() => { pnlSettings.SetActive(false); });
        btnReset.onClick.AddListener(ResetCamera);
        sliderDistance.onValueChanged.AddListener(x => Save());
        sliderHeight.onValueChanged.AddListener(x => Save());
        sliderAngle.onValueChanged.AddListener(x => Save());
        pnlSettings.SetActive(false);
    }

    static RCCCarCamera ChaseCamera { get { return RCCCarCamera.instance; } }

    /// <summary>
    /// Car id of the followed car, or -1 while the camera follows nothing.
    /// </summary>
    int FollowedID {
        get {
            if (!ChaseCamera || !ChaseCamera.playerController) return -1;
            return ChaseCamera.playerController.playerData.vehicle.id;
        }
    }

    /// <summary>
    /// Shows the followed car's camera values without saving them back.
    /// </summary>
    public void LoadCameraSliders() {
        if (!ChaseCamera) return;
        loading = true;
        sliderDistance.value = ChaseCamera.distance;
        sliderHeight.value = ChaseCamera.height;
        sliderAngle.value = ChaseCamera.heightOffset;
        loading = false;
    }

    /// <summary>
    /// Puts the car's saved camera on the chase camera, or the defaults when it has none. The
    /// defaults are the values the scene gave the camera (RCCCarCameraConfig), taken on first use.
    /// </summary>
    public void CameraSet(RCCCarControllerV2 controller) {
        if (!ChaseCamera || !controller) return;
        if (!defaultsTaken) {
            defaultsTaken = true;
            defaultDistance = ChaseCamera.distance;
            defaultHeight = ChaseCamera.height;
            defaultAngle = ChaseCamera.heightOffset;
        }
        int id = controller.playerData.vehicle.id;
        bool stock = CARS.Camera.DefaultGet(id);
        Apply(stock ? defaultDistance : CARS.Camera.DistanceGet(id),
            stock ? defaultHeight : CARS.Camera.HeightGet(id),
            stock ? defaultAngle : CARS.Camera.AngleGet(id));
        LoadCameraSliders();
    }

    void Apply(float distance, float height, float angle) {
        ChaseCamera.SetDistance(distance);
        ChaseCamera.height = height;
        ChaseCamera.heightOffset = angle;
    }

    void Save() {
        int id = FollowedID;
        if (loading || id < 0) return;
        Apply(sliderDistance.value, sliderHeight.value, sliderAngle.value);
        CARS.Camera.DistanceSet(id, sliderDistance.value);
        CARS.Camera.HeightSet(id, sliderHeight.value);
        CARS.Camera.AngleSet(id, sliderAngle.value);
        CARS.Camera.DefaultSet(id, false);
    }

    void ResetCamera() {
        int id = FollowedID;
        if (id < 0) return;
        CARS.Camera.ResetCameraSettings(id);
        CameraSet(ChaseCamera.playerController);
    }
}
