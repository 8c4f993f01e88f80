/*
 * Synchronises a car over Photon: the owning client streams its pose and front steer angle, and
 * each remote copy stores the latest values and moves toward them in FixedUpdate. Init runs once
 * per object, enabling the camera and control only on the owner, and PauseInterpolation briefly
 * makes remote copies snap instead of ease.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using Photon;

[RequireComponent(typeof(PhotonView))]
public class PlayerSync : Photon.MonoBehaviour {
    public static int tickInt = 5;
    public static bool fixedTime = true;

    [SerializeField]
    private RCCCarControllerV2 playerCarController;
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    private Vector3 currentVelocity;
    private float updateTime;
    private float frontWheelAngle;
    private Coroutine changeInterpolationCo;
    private bool ignoreInterpolation;
    private bool inited;

    void Awake() {}

    void Start() {
        Init();
    }

    void FixedUpdate() {
        if (!CORE.InGame || !Game.IsOnline || photonView.isMine)
            return;
        // The latest received position pushed forward by currentVelocity for the seconds since
        // that packet arrived; it only feeds the distance test, while the easing below targets
        // correctPlayerPos.
        var position = correctPlayerPos + currentVelocity * (Time.time - updateTime);

        float dist = Vector3.Distance(transform.position, position);
        float deltaTime = fixedTime ? Time.fixedDeltaTime : Time.deltaTime;
        // With a fixed step of 0.02 s and tickInt 5 this is 0.1, so each step closes a tenth of
        // the remaining gap; 1.0 makes Lerp land exactly on the target.
        float tickFactor = ignoreInterpolation ? 1.0f : deltaTime * tickInt;
        if (dist < 15.0f) {
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, tickFactor);
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, tickFactor);
        } else {
            transform.position = correctPlayerPos;
            transform.rotation = correctPlayerRot;
        }

        playerCarController.FrontLeftWheelCollider.steerAngle = frontWheelAngle;
        playerCarController.FrontRightWheelCollider.steerAngle = frontWheelAngle;
    }

    public void PauseInterpolation() {
        if (!CORE.InGame || !Game.IsOnline || photonView.isMine)
            return;
        // A window that is already running is left as is rather than restarted.
        if (ignoreInterpolation)
            return;

        if (changeInterpolationCo != null)
            StopCoroutine(changeInterpolationCo);
        changeInterpolationCo = StartCoroutine(ChangeInterpolationNumerator());
    }
    /// <summary>
    /// Waits in real time, so the 0.25 s window is not stretched or shrunk by Time.timeScale.
    /// </summary>
    IEnumerator ChangeInterpolationNumerator() {
        ignoreInterpolation = true;
        
        yield return new WaitForSecondsRealtime(0.25f);

        ignoreInterpolation = false;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (!CORE.InGame || !Game.IsOnline)
            return;

        // The read branch must take the values in the same order and types as they are sent here.
        if (stream.isWriting) {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(playerCarController.FrontLeftWheelCollider.steerAngle);
        } else {
            correctPlayerPos = (Vector3) stream.ReceiveNext();
            correctPlayerRot = (Quaternion) stream.ReceiveNext();
            frontWheelAngle = (float) stream.ReceiveNext();
            // Arrival time of the packet, used for the extrapolation in FixedUpdate.
            updateTime = Time.time;
        }
    }

    void OnPhotonInstantiate(PhotonMessageInfo info) {
        if (!CORE.InGame || !Game.IsOnline)
            return;

        Init();

        if (photonView.isMine)
            return;

        // Only remote copies are handed to GameInit, together with the Photon player that created
        // them.
        if (GameInit.main)
            GameInit.main.CreateClient(playerCarController, info.sender);
        else
            Debug.LogError("GameInit does not inited yet.");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        if (!CORE.InGame || !Game.IsOnline)
            return;

        if (playerCarController.playerData.player.networkID == player.ID)
            playerCarController.CarCrash();
    }

    void Init() {
        // A car instantiated over the network is set up from OnPhotonInstantiate; Start then skips.
        if (!CORE.InGame || !Game.IsOnline || inited)
            return;
        inited = true;

        if (Game.IsOnline) {
            if (photonView.isMine) {
                RCCCarCamera.instance.gameObject.SetActive(true);
                playerCarController.canControl = true;
            }
            // Appending the view ID gives each networked car a distinct object name.
            gameObject.name += photonView.viewID;
        }

        // These rates are global to PhotonNetwork and are set again by each car that initialises.
        PhotonNetwork.sendRate = 60;
        PhotonNetwork.sendRateOnSerialize = 60;
    }
}
