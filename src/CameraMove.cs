using UnityEngine;

/// <summary>
/// Eases the camera toward one target or through Targets in order, then switches off every light in
/// Lightings.
/// </summary>
public class CameraMove : MonoBehaviour {
	public bool startMoving=false;
	public bool OneTarget=true; 	/*одна или множество конечных точек*/
	public Transform[] Targets; 	//массив конечных точек
	/// <summary>
	/// Rebuilt from Targets on every Update.
	/// </summary>
	Transform[] WorkTargets; 	//рабочий массив конечных точек
	public Transform Target; 	//конечная точка
	float posA=0; //промежуточное значение координаты по оси Х
	float posB=0; //промежуточное значение координаты по оси Y
	float posC=0; //промежуточное значение координаты по оси Z
	float rotA=0; //промежуточное значение угла по оси Х
	float rotB=0; //промежуточное значение угла по оси Y
	float rotC=0; //промежуточное значение угла по оси Z
	float movePA=0; //шаг по оси Х
	float movePB=0; //шаг по оси Y
	float movePC=0; //шаг по оси Z
	float moveRA=0; //шаг по оси Х
	float moveRB=0; //шаг по оси Y
	float moveRC=0; //шаг по оси Z
	float resPA=0;	//сумма приращения по осям координат
	float resPB=0;
	float resPC=0;
	float resRA=0;	//сумма приращения по осям углов вращения
	float resRB=0;
	float resRC=0;
	public float speedPos; //скорость перемещения
	public float speedRot; //скорость вращения
	/// <summary>
	/// Index of the current waypoint in WorkTargets.
	/// </summary>
	int n=0; //инкремент
	public GameObject[] Lightings;
	GameObject[] Lights;

	/// <summary>
	/// Lights holds the same objects as Lightings, taken at start.
	/// </summary>
	void Start () 
	{
		n = 0;
		Lights = new GameObject[Lightings.Length];
		for (int i = 0; i < Lightings.Length; i++) {
			Lights [i] = Lightings [i];
		}
	}
	
	void Update () {
		if (OneTarget) {
			//перемещение к конечной точке
			if (transform.position != Target.position) {
				resPA = Target.position.x - transform.position.x;
				resPB = Target.position.y - transform.position.y;
				resPC = Target.position.z - transform.position.z;
				//перемещение по оси Х
				movePA = resPA / speedPos;
				movePB = resPB / speedPos;
				movePC = resPC / speedPos;
				posA = transform.position.x + movePA;
				posB = transform.position.y + movePB;
				posC = transform.position.z + movePC;
				transform.position = new Vector3 (posA, posB, posC);
				// Snaps once within 0.01 on every axis, since the shrinking steps never land
				// exactly.
				if (Mathf.Abs (transform.position.x - Target.position.x) <= 0.01f) {
					if (Mathf.Abs (transform.position.y - Target.position.y) <= 0.01f) {
						if (Mathf.Abs (transform.position.z - Target.position.z) <= 0.01f) {
							transform.position = new Vector3 (Target.position.x, Target.position.y, Target.position.z);
						}
					}
				}
			}
			//поворот камеры к конечной точке
			if (transform.eulerAngles != Target.eulerAngles) {
				// Gaps are the shortest signed turns, so each Euler angle eases toward the target
				// across the 0–360 wrap.
				resRA = Mathf.DeltaAngle (transform.eulerAngles.x, Target.eulerAngles.x);
				resRB = Mathf.DeltaAngle (transform.eulerAngles.y, Target.eulerAngles.y);
				resRC = Mathf.DeltaAngle (transform.eulerAngles.z, Target.eulerAngles.z);
				//поворот по оси Х
				moveRA = resRA / speedRot;
				moveRB = resRB / speedRot;
				moveRC = resRC / speedRot;
				rotA = transform.eulerAngles.x + moveRA;
				rotB = transform.eulerAngles.y + moveRB;
				rotC = transform.eulerAngles.z + moveRC;
				transform.rotation = Quaternion.Euler (rotA, rotB, rotC);
				if (Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.x, Target.eulerAngles.x)) < 0.01f) {
					if (Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.y, Target.eulerAngles.y)) < 0.01f) {
						if (Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.z, Target.eulerAngles.z)) < 0.01f) {
							transform.rotation = Quaternion.Euler (Target.eulerAngles.x, Target.eulerAngles.y, Target.eulerAngles.z);
							// Lights go off only once the rotation has settled.
							for (int i=0; i < Lights.Length;i++){
								Lights[i].GetComponent<Light> ().enabled = false;
							}

						}
					}
				}
			}

		} else {
			WorkTargets = new Transform[Targets.Length];
			for (int i = 0; i < Targets.Length; i++) {
				WorkTargets [i] = Targets [i];
			}
			// Waypoints run only while startMoving is set and at least one exists.
			if (WorkTargets.Length != 0 && startMoving == true) {
				//перемещение к конечной точке
				if (transform.position != WorkTargets [n].position) {
					resPA = WorkTargets[n].position.x - transform.position.x;
					resPB = WorkTargets[n].position.y - transform.position.y;
					resPC = WorkTargets[n].position.z - transform.position.z;
					//перемещение по оси Х
					movePA = resPA / speedPos;
					movePB = resPB / speedPos;
					movePC = resPC / speedPos;
					posA = transform.position.x + movePA;
					posB = transform.position.y + movePB;
					posC = transform.position.z + movePC;
					transform.position = new Vector3 (posA, posB, posC);
					if (Mathf.Abs (transform.position.x - WorkTargets[n].position.x) <= 0.01f) {
						if (Mathf.Abs (transform.position.y - WorkTargets[n].position.y) <= 0.01f) {
							if (Mathf.Abs (transform.position.z - WorkTargets[n].position.z) <= 0.01f) {
								transform.position = new Vector3 (WorkTargets[n].position.x, WorkTargets[n].position.y, WorkTargets[n].position.z);
							}
						}
					}
				}
				//поворот камеры к конечной точке
				if (transform.eulerAngles != WorkTargets[n].eulerAngles || transform.position == WorkTargets[n].position) {
					resRA = Mathf.DeltaAngle (transform.eulerAngles.x, WorkTargets[n].eulerAngles.x);
					resRB = Mathf.DeltaAngle (transform.eulerAngles.y, WorkTargets[n].eulerAngles.y);
					resRC = Mathf.DeltaAngle (transform.eulerAngles.z, WorkTargets[n].eulerAngles.z);
					//поворот по оси Х
					moveRA = resRA / speedRot;
					moveRB = resRB / speedRot;
					moveRC = resRC / speedRot;
					rotA = transform.eulerAngles.x + moveRA;
					rotB = transform.eulerAngles.y + moveRB;
					rotC = transform.eulerAngles.z + moveRC;
					transform.rotation = Quaternion.Euler (rotA, rotB, rotC);
					// Waypoint rotation snaps within 0.1 degree, looser than the 0.01 of
					// single-target mode, once the position has arrived too.
					if (Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.x, WorkTargets[n].eulerAngles.x)) < 0.1f) {
						if (Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.y, WorkTargets[n].eulerAngles.y)) < 0.1f) {
							if (Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.z, WorkTargets[n].eulerAngles.z)) < 0.1f && transform.position == WorkTargets[n].position) {
								transform.rotation = Quaternion.Euler (WorkTargets[n].eulerAngles.x, WorkTargets[n].eulerAngles.y, WorkTargets[n].eulerAngles.z);
								// Advances while a next waypoint exists. After the last one,
								// movement stops and the lights go off.
								if (WorkTargets.Length >= n + 2) {
									n++;
								} else {
									startMoving = false;
									for (int i=0; i < Lights.Length;i++){
										Lights[i].GetComponent<Light> ().enabled = false;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
