/*
 * Drives a single chase camera that, in each LateUpdate, follows a target car's transform and
 * rigidbody with damped yaw and height. It then aims at the car, rolls with the car's sideways
 * velocity and widens the field of view with speed. A mode enum switches between following with
 * collision-limited distance and two drifting shots used while time is slowed. Targets come from
 * GameInit's list, either stepped through in a cycle or picked at random by a repeating realtime
 * coroutine. Switching targets moves the dashboard, health bar and radar to the new car.
 */
using System.Collections;
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerTransform;
    public Rigidbody playerRigidbody;
    public RCCCarControllerV2 playerController;

    private Camera mainCamera;
    private float defaultHeight;
    private float tiltAngle;
    private float deltaTime;

    public static RCCCarCamera instance;
    public enum CameraPosition { FOLLOW_TARGET, SLOW_MOTION, GAME_PAUSED }

    public CameraPosition cameraPosition;

    public float distance = 6f, height = 2f, heightOffset = 0.75f, heightDamping = 2f, rotationDamping = 3f, minimumFOV = 50f, maximumFOV = 70f, maximumTilt = 15f, ChangeTargetTime;
    public bool enableSlowMotion = true;

    /// <summary>
    /// Supplies the Distance used when placing the camera in FOLLOW_TARGET mode; SetDistance
    /// re-initialises it.
    /// </summary>
    [SerializeField] CameraCollisionExtention cameraCollision = new CameraCollisionExtention();

    bool autoChangeTarget = true;
    Coroutine corotineAutoChangeTarget;
    public void SetDistance(float distance)
    {
        this.distance = distance;
        cameraCollision.DetectHitInit(new Vector2(3, distance),transform);
    }
    private void Awake()
    {
        // The first instance becomes the singleton; any later duplicate destroys only this
        // component, not its GameObject.
        if (!instance)
            instance = this;
        else
            Destroy(this);
    }

    private void Start()
    {
        Init();
    }

    void LateUpdate()
    {
        CameraFolow();
    }

    private void Init()
    {
        deltaTime = Time.deltaTime;
        mainCamera = GetComponent<Camera>();
    }

    public void CameraFolow()
    {
        // Nothing moves until RefreshCamera or ChangeTarget has filled in both references.
        if (!playerTransform || !playerRigidbody)
            return;

        // The local forward speed is scaled by 3, so a car reversing faster than about 0.67
        // units/s falls below -2. The wanted yaw then flips by 180 degrees and the camera trails
        // the direction of travel.
        float forwardSpeed = playerRigidbody.transform.InverseTransformDirection(playerRigidbody.velocity).z * 3.0f;
        float wantedRotationAngle = playerTransform.eulerAngles.y;
        float wantedHeight = playerTransform.position.y + height;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        if (forwardSpeed < -2.0f)
            wantedRotationAngle = playerTransform.eulerAngles.y + 180.0f;

        // When time is scaled, a fixed step of 0.01 keeps the damping moving; at timeScale 0
        // Time.deltaTime is 0 and the lerps would freeze.
        if (Time.timeScale == 1)
            deltaTime = Time.deltaTime;
        else
            deltaTime = 0.01f;

        // The lerp factor is rotationDamping times the step, so with a damping of 3 at 60 fps the
        // camera closes about 5% of the remaining gap each frame.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        switch (cameraPosition)
        {
            case CameraPosition.FOLLOW_TARGET:
                deltaTime = Time.deltaTime;

                cameraCollision.DetectHit(playerTransform);
                // Places the camera behind the car along the damped yaw at the collision-limited
                // distance, then replaces y with the damped height.
                transform.position = playerTransform.position - (currentRotation * Vector3.forward * cameraCollision.Distance);
                transform.position = new Vector3(transform.position.x, (currentHeight + defaultHeight), transform.position.z);
                break;
            case CameraPosition.SLOW_MOTION:
                // Drift speed falls from 0.05 at the map centre to 0.001 at 100 units or more. For
                // example, 50 units away gives 0.0255 per frame. The track turns sideways once the
                // camera is 12 units from the car.
                SlowMotionCamera(playerTransform, Mathf.Lerp(0.05f, 0.001f, (Vector3.Distance(GameInit.main.arenaManager.mapCenter.transform.position, playerTransform.position))/100), 12, 55, new Vector3(3f, 1, -3), Vector3.right);
                break;
            case CameraPosition.GAME_PAUSED:
                SlowMotionCamera(playerTransform, 0.005f, 20f, 7, new Vector3(3f, 1f, -3f), Vector3.right);
                break;

        }
        // Aims heightOffset above the car's pivot rather than at the pivot itself.
        transform.LookAt(new Vector3(playerTransform.position.x, (playerTransform.position.y + heightOffset), playerTransform.position.z));

        tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp(-playerTransform.InverseTransformDirection(playerRigidbody.velocity).x, -35, 35), Time.deltaTime * 2f);
        // Speed times 3 over 150 is the FOV blend: 25 units/s gives 60 and 50 or more gives
        // maximumFOV with the defaults.
        mainCamera.fieldOfView = Mathf.Lerp(minimumFOV, maximumFOV, (playerRigidbody.velocity.magnitude * 3.0f) / 150);

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -10, 10));

        // A new coroutine starts on every frame, and each one reapplies the sound settings after
        // the next physics step.
        StartCoroutine(StartSound());
    }

    public void RefreshCamera()
    {
        playerTransform = GameInit.main.playerTransform;
        playerController = GameInit.main.playerController;
        playerRigidbody = GameInit.main.playerRigid;

        // Keeps RCCCamManager pointed at the same transform this camera follows.
        RCCCamManager.instance.target = playerTransform;
    }

    public static void SetAutoChange(bool isActive)
    {
        if (!instance)
            return;

        instance.autoChangeTarget = isActive;
    }


    /// <summary>
    /// Jumps to the next car at once, then restarts the timer so that only one auto-change loop
    /// runs.
    /// </summary>
    public void AutoChangeCameraTarget()
    {
        ChangeTargetNext();
        if (corotineAutoChangeTarget != null)
            StopCoroutine(corotineAutoChangeTarget);
        corotineAutoChangeTarget = StartCoroutine(AutoChangeTargetNumerator(ChangeTargetTime));
    }

    IEnumerator AutoChangeTargetNumerator(float time)
    {
        while (true)
        {
            // The wait uses realtime, so slow motion does not stretch the interval; when
            // auto-change is off the loop keeps ticking but does nothing.
            yield return new WaitForSecondsRealtime(time);
            if (autoChangeTarget)
                ChangeTarget();
        }
    }

    public void ChangeTargetNext()
    {
        if (GameInit.main.targets.Count <= 1)
            return;

        // IndexOf returns -1 for a car not in the list, which sends Next to index 0 and Previous
        // to the last index.
        int current = GameInit.main.targets.IndexOf(playerTransform.gameObject);
        int nextIndex = (current == GameInit.main.targets.Count - 1) ? 0 : current+1;

        ChangeTarget(GameInit.main.targets[nextIndex]);
    }

    public void ChangeTargetPrevious()
    {
        if (GameInit.main.targets.Count <= 1)
            return;

        int current = GameInit.main.targets.IndexOf(playerTransform.gameObject);
        int nextIndex = (current <= 0) ? GameInit.main.targets.Count-1 : current-1;

        ChangeTarget(GameInit.main.targets[nextIndex]);
    }

    void ChangeTarget(GameObject car = null)
    {
        // Requires the current playerController; the old car loses its dashboard and bar before
        // the switch.
        playerController.restartDashBoard = false;

        playerController.enableBar = false;

        // A null car means a random pick after the list is refreshed. With one car alive the game
        // finishes, and with none the target stays unchanged, with its dashboard left off.
        if (car == null)
        {

            GameInit.main.RefreshTargets();

            if (GameInit.main.PlayersAlive > 1)
                playerTransform = GameInit.main.targets[Random.Range(0, GameInit.main.targets.Count)].transform;

            else if (GameInit.main.PlayersAlive == 1)
            {
                UI_GAME_FINISH.Finish();
                return;
            }
            else
                return;
                    
        }
        else
            playerTransform = car.transform;


        // The new target must carry both a controller and a Rigidbody.
        playerController = playerTransform.GetComponent<RCCCarControllerV2>();
        playerRigidbody = playerTransform.GetComponent<Rigidbody>();

        playerController.restartDashBoard = true;

        playerController.enableBar = true;
        playerController.HealthBarSystem(playerController.playerData.player.Health);

        Radar.main.FollowTarget(playerTransform);

        UI_GAME_SETTINGS.main.LoadCameraSliders();
    }

    IEnumerator StartSound()
    {
        yield return new WaitForFixedUpdate();

        onChangeSoundVolume();
    }

    public void onChangeSoundVolume()
    {
        foreach (RCCCarControllerV2 controller in GameInit.main.targetsCarController)
        {
            controller.maxSoundVolume = Settings.SFX;
            if (controller.skidSound)
            {
                // Audible minimum distance scales with the SFX setting, so an SFX of 0.5 gives
                // 2.5.
                controller.skidSound.minDistance = Mathf.Lerp(0,5,Settings.SFX);
            }
            if (controller.engineSound)
            {
                controller.engineSound.minDistance = Mathf.Lerp(0,5,Settings.SFX);
            }
        }

    }

    public void SlowMotion()
    {
        if (enableSlowMotion)
            StartCoroutine(SlowMotionNumerator());
    }
    public IEnumerator SlowMotionNumerator()
    {
        cameraPosition = CameraPosition.SLOW_MOTION;
        // Releases the held mobile pedals and arrows so no input stays pressed while the UI is
        // hidden.
        if (playerController.mobileController)
        {
            playerController.gasPedalUI.pressing = false;
            playerController.brakePedalUI.pressing = false;
            playerController.leftArrowUI.pressing = false;
            playerController.rightArrowUI.pressing = false;
            playerController.gasPedalUI.pressing = false;
            
         
        }
        UI_GAME.HUD(false);
        UI_GAME.Dashboard(false);
        UI_GAME.Main(false);
        Radar.main.gameObject.SetActive(false);
        Time.timeScale = 0.2f;
        if (GameInit.main)
        {
            foreach (RCCCarControllerV2 controller in GameInit.main.targetsCarController)
            {
                controller.CarUIHide();
            }
        }

        // WaitForSeconds runs on scaled time, so at 0.2 these 0.8 seconds last about 4 real
        // seconds.
        yield return new WaitForSeconds(0.8f);

        cameraPosition = CameraPosition.FOLLOW_TARGET;
        foreach (RCCCarControllerV2 controller in GameInit.main.targetsCarController)
        {
            controller.CarUIShow();
        }

        // Restores the camera settings for the current car before normal time resumes.
        UI_GAME_SETTINGS.main.CameraSet(playerController);

        Time.timeScale = 1;
        UI_GAME.Main(true);
        UI_GAME.HUD(true);
        UI_GAME.Dashboard(true);
        Radar.main.gameObject.SetActive(true);

    }

    public void SlowMotionCamera(Transform currentTarget, float slowMotionSpeed, float maxDist, float maxYAxis, Vector3 track, Vector3 sideAfterAchievMaxDist)
    {
        float distance = Vector3.Distance(currentTarget.transform.position, transform.position);
        if (distance > maxDist)
        {
            // Past maxDist, only the sideways part remains: (3,1,-3) with Vector3.right becomes
            // (3,0,0), so the camera stops rising and backing off and only slides.
            track = sideAfterAchievMaxDist*track.x;
        }

        // The step is applied per frame and is not scaled by deltaTime.
        transform.Translate(track * slowMotionSpeed, Space.World);
    }
}
