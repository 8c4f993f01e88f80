/*
 * Handles damage and break-off for a hinged part of a car. The joint starts locked, and each
 * DamageSystem call advances one stage: freeing the swing, then weakening the joint, then
 * detaching the part. The controller's isBoom flag makes Update throw the part off once. In the
 * Menu scene, damage is skipped and the Rigidbody is only added to the controller's hjRbs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishHingeJoint : MonoBehaviour
{
    HingeJoint HJ;

    JointLimits limit;

    float startMin, startMax, speedBoom;
    int damageLevel;

    public Collider[] ignorColliders;

    MeshCollider MC;
    public bool isWings, isCrashed, AlwaysOnCar;

    RCCCarControllerV2 CarControlScript;

    Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        CarControlScript = GetComponentInParent<RCCCarControllerV2>();
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            CarControlScript.hjRbs.Add(rb);
        }

        damageLevel = 0;

        HJ = GetComponent<HingeJoint>();

        startMin = HJ.limits.min;
        startMax = HJ.limits.max;

        // The saved limits are restored at damage stage 0; until then, limits of 0..0 hold the
        // part rigid.
        limit.min = 0;
        limit.max = 0;

        HJ.limits = limit;

        if (isWings)
        {
            MC = GetComponent<MeshCollider>();
            // Wings start as triggers, so they pass through things until CrashCarAfterBoom makes
            // them solid.
            MC.isTrigger = true;
        }

        foreach (Collider mc in ignorColliders)
        {
            Physics.IgnoreCollision(mc.GetComponent<MeshCollider>(), GetComponent<MeshCollider>());
        }

        speedBoom = 45;
    }

    private void OnCollisionEnter(Collision collision)
    {
    }

    private void OnTriggerEnter(Collider collider)
    {
    }

    private void Update()
    {
        if (SceneManager.GetActiveScene().name == "Menu") return;
        if (CarControlScript.isBoom == true && isCrashed == false)
        {
            // Set at once, so the part is thrown by one coroutine, not one per frame.
            isCrashed = true;
            StartCoroutine("CrashCarAfterBoom");
        }
    }

    public void DamageSystem()
    {
        if (SceneManager.GetActiveScene().name == "Menu") return;
        if (!CarControlScript || CarControlScript.tag == "Destroyed") // Debug if there is no control script attached on player.
        {
            return;
        }
        if (!isCrashed) // If wings or t ail is not crashed yet.
        {
            switch (damageLevel)
            {
                case 0:
                    limit.min = startMin;
                    limit.max = startMax;
                    HJ.limits = limit;
                    damageLevel += 1;
                    break;
                case 1:
                    // AlwaysOnCar parts stay at stage 1 forever, so they swing but never get the
                    // breakable joint and never detach.
                    if (!AlwaysOnCar)
                    {
                        rb.interpolation = RigidbodyInterpolation.Interpolate;
                        HJ.breakForce = 150;
                        damageLevel += 1;
                    }
                    break;
                // From stage 2 on, the part loses its spin, leaves the car and loses both its
                // joint and this script, which ends damage handling for it.
                default:
                    rb.maxAngularVelocity = 0f;
                    transform.SetParent(null);
                    Destroy(HJ);
                    Destroy(this);
                    break;
            }
        }
    }

    public IEnumerator CrashCarAfterBoom()
    {
        if(HJ)
        Destroy(HJ);
        if (isWings)
        {
            MC.isTrigger = false;
        }
        transform.SetParent(null);
        // Translate works in local space and runs only once; at 50 fps, a speedBoom of 45 lifts
        // the part 0.9 units.
        transform.Translate(new Vector3(0, speedBoom, 0) * Time.deltaTime);
        speedBoom--;
        yield return new WaitForSeconds(.5f);
        // After half a second the part gets a random rotation, and the object is removed 5 seconds
        // later.
        transform.localRotation = Quaternion.Euler(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359));
        isCrashed = true;
        Destroy(gameObject, 5.0F);
        Destroy(this);
    }
}
