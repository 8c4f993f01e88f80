/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class TestSettings : MonoBehaviour 
{
	void Start () 
	{

	}
	
	void Update () 
	{
		
	}
}
