using UnityEngine;

/// <summary>
/// Lift effect. Each target sinks by Speed per frame, wraps from below DownAxis up to UpAxis, and
/// stops on reaching PosAxis.
/// </summary>
public class ChangeCar : MonoBehaviour 
{
	/// <summary>
	/// Объекты, которые будут перемещаться вверх и вниз при смене цвета
	/// </summary>
	public Transform[] cars;
	public Transform platform;
	/// <summary>
	/// Движение вверх и вниз с указанной скоростью
	/// </summary>
	public float Speed;
	/// <summary>
	/// Координата оси Y верхней точки
	/// </summary>
	public float[] UpAxis;
	/// <summary>
	/// Координата оси Y нижней точки
	/// </summary>
	public float[] DownAxis;
	/// <summary>
	/// Координата оси Y конечной точки
	/// </summary>
	public float[] PosAxis;
	/// <summary>
	/// Для работы в тестовом режиме только на этом скрипте: имитация нажатия кнопки
	/// </summary>
	public bool ChangeButton = false;
	/// <summary>
	/// Index 0 is the platform and 1 the first car. UpAxis, DownAxis and PosAxis need entries at
	/// the same indexes.
	/// </summary>
	public Transform[] Targets = new Transform[2];

	void Start()
	{
		Targets[0] = platform;
		Targets[1] = cars[0];
	}

	void Update () 
	{
		if(ChangeButton == true)
		{
			ChangeTarget();
		}
	}


	public void ChangeTarget()
	{
		for (int i=0; i<Targets.Length; i++) {
			Targets [i].transform.position = new Vector3 (Targets[i].transform.position.x, Targets[i].transform.position.y - Speed, Targets[i].transform.position.z);
			if (Targets[i].transform.position.y < DownAxis[i]) {
				Targets[i].transform.position = new Vector3 (Targets[i].transform.position.x, UpAxis[i], Targets[i].transform.position.z);
			}
			// Snaps to PosAxis when within one Speed step above it. With PosAxis 0 and Speed 0.1,
			// y 0.05 snaps to 0.
			if (Targets[i].transform.position.y < PosAxis[i] + Speed) {
				if (Targets[i].transform.position.y > PosAxis[i]) {
					Targets[i].transform.position = new Vector3 (Targets[i].transform.position.x, PosAxis[i], Targets[i].transform.position.z);
					// Clearing the flag stops the calls from Update.
					ChangeButton = false;
				}
			}
		}
	}
}
