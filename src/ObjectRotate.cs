using UnityEngine;

/// <summary>
/// Spins each target every frame by Speed degrees about the axis named at the same index in
/// AxisXYZ. Speed is per frame, so the spin rate follows the frame rate.
/// </summary>
public class ObjectRotate : MonoBehaviour 
{
	public Transform[] Targets; 	// объект(ы) который(е) вращается(ются)
	public string[] AxisXYZ; 	// ось вращения : X, Y , Z
	public float Speed; 	// скорость вращения

	private Quaternion[] rotate;
	
	// Use this for initialization
	void Start () 
	{
		rotate = new Quaternion[Targets.Length];
	}
	
	// Update is called once per frame
	void Update ()
	{
		for (var i = 0; i < Targets.Length; ++i)
		{
			if(AxisXYZ[i] == "X")
			{
				rotate[i] = Quaternion.Euler(Speed, 0, 0);
			}
			if(AxisXYZ[i] == "Y")
			{
				rotate[i] = Quaternion.Euler(0, Speed, 0);
			}
			if(AxisXYZ[i] == "Z")
			{
				rotate[i] = Quaternion.Euler(0, 0, Speed);
			}
			// Right-multiplying turns the target about its own local axis.
			Targets[i].rotation = Targets[i].rotation * rotate[i];
		}
	}
}
