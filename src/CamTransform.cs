/*
 * Each frame, steps the object toward testPos[i] while aiming at lookPoint, and moves on to the
 * next point once one is reached; past the last point it restarts at 0 if isAlwaysMoving, else it
 * halts for good.
 */
using UnityEngine;

public class CamTransform : MonoBehaviour {



    [HideInInspector]
    public int i = 0;
    public bool isAlwaysMoving;
	public float speed;
	public Transform lookPoint;
    public Transform[] testPos;
	bool isAnim = true;

    [HideInInspector]
    void Start()
    {
		
    }


    void Update()
    {
		transformCam(this.transform, lookPoint, testPos, speed);


    }


	void transformCam (Transform target, Transform lookAtTarget, Transform[] destinations, float moveSpeed)
    {
		if (isAnim)
		{
			if (i < destinations.Length)
			{
				float distance = Vector3.Distance(target.position, destinations[i].position);
				// A point within 0.3 units counts as reached; each frame moves moveSpeed / 50000
				// units, so a speed of 1000 moves 0.02.
				if (distance > 0.3f)
					transform.position = Vector3.MoveTowards(transform.position, destinations[i].position, moveSpeed / 50000);
				else
					i++;
			}
			else if (isAlwaysMoving)
			{
				i = 0;
			}
			else
			{
				isAnim = false;
			}

			transform.LookAt(lookAtTarget);
		}
    }

}
