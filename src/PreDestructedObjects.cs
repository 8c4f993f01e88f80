/*
 * Turns an object and its rendered children into physics pieces that stay frozen until struck hard
 * enough. Init gives each renderer's transform a Rigidbody, a collider and a ChildCollider linked
 * back here, and makes every body kinematic. OnCollisionEnterEvent releases all pieces once. With
 * a nonzero destructionTime, it also destroys them after that delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreDestructedObjects : MonoBehaviour 
{
	[HideInInspector]
	public List<Transform> transforms;
	[HideInInspector]
	public List<Rigidbody> rigids;
	/// <summary>
	/// Set on the first strong hit, so later collisions do nothing.
	/// </summary>
	bool broken;

	public float destructionTime;
	public float collisionForce = 3f;

	// Use this for initialization
	void Start () 
	{
		Init();
	}

	void Init()
	{
		if (gameObject.GetComponent<MeshRenderer>())
		{
			transforms.Add(gameObject.GetComponent<Transform>());
		}
		var parts = gameObject.GetComponentsInChildren<MeshRenderer>();
		if (parts.Length>0)
		{
			foreach (var item in parts)
			{
				// The search also returns this object when it has a renderer, already added above.
				if (item.transform != transform) transforms.Add(item.transform);
			}
		}
		foreach (var item in transforms)
		{
			if (!item.GetComponent<Rigidbody>())
			{
				item.gameObject.AddComponent<Rigidbody>();
			}
			rigids.Add(item.GetComponent<Rigidbody>());

			if (!item.gameObject.GetComponent<Collider>())
			{
				// Convex lets the mesh collider work on a moving, non-kinematic body.
				item.gameObject.AddComponent<MeshCollider>().convex = true;
			}

			item.gameObject.AddComponent<ChildCollider>().destructionController = this;
		}

		foreach (var item in rigids)
		{
			item.mass = 10f;
			item.isKinematic = true;
		}
	}

	public void OnCollisionEnterEvent(Collision other)
	{
		if (!broken)
		{
			var otherRB = other.gameObject.GetComponent<Rigidbody>();
			if (otherRB)
			{
				// Only the other body's speed counts: with collisionForce 3, a body moving at 4
				// units/s breaks it.
				if (otherRB.velocity.magnitude > collisionForce)
				{
					foreach (var item in rigids)
					{
						item.isKinematic = false;
						if (destructionTime != 0)
						{
							Destroy(item.gameObject, destructionTime);
						}
					}
					broken = true;
				}
			}
		}
	}
}
