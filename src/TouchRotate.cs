/*
 * Spins ContentManager's current car together with a platform by mouse drag or one-finger touch,
 * and autorotates when there is no input. The first instance to start is kept in instance, and
 * later ones remove this component. Each physics step, MainMethod chooses Mouse or Touch by type
 * and falls back to Auto. Mouse and Auto turn through RotateMain, while Touch rotates directly.
 * lastPos carries the pointer position between steps.
 */
using UnityEngine;

public class TouchRotate : MonoBehaviour 
{
	public Transform platform;
	public bool autorotation;	//отключение-включение автоматического вращения
	public float TouchSpeed;	//скорость вращения при нажатии
	public float AutoSpeed;	//скорость вращения при автоматическом режиме
	public RotationType type;	//тип тач-вращения
	public Axis axis;	//ось вращения
	Vector3 lastPos = Vector3.zero;

	public static TouchRotate instance;

	void Start () 
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(this);
		}
	}

	void FixedUpdate () 
	{
		MainMethod();
	}

	/// <summary>
	/// A press can come on a frame without a physics step, so its start point is taken here too.
	/// </summary>
	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			lastPos = Input.mousePosition;
		}
	}

	void MainMethod()
	{
		switch (type)
		{
			case RotationType.MOUSE:
			// A held button sends input to Mouse, so autorotation pauses while dragging.
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
			{
				Mouse();
			}
			else
			{
				Auto();
			}
			break;

			case RotationType.TOUCH:
			// Zero fingers or several fingers count as no touch and resume autorotation.
			if (Input.touchCount == 1)
			{
				Touch();
			}
			else
			{
				Auto();
			}
			break;
		}
	}
	//работа тач-контролера
	private void Touch()
	{
		float tempRot = 0f;

		Touch touch = Input.GetTouch(0);
		// A finger that is not moving neither turns the car nor lets it autorotate.
		if (Input.GetTouch(0).phase ==  TouchPhase.Moved)
		{
			if (ContentManager.instance.carCurrent == null)
			{
				return;
			}

			switch (axis)
			{
				case Axis.HORIZONTAL:
				float vectorH = (new Vector3(touch.deltaPosition.x, 0, 0) - new Vector3(ContentManager.instance.carCurrent.transform.position.x, 0, 0)).magnitude;
				if (vectorH > 0)
				{
					float sH = Mathf.Sign(touch.deltaPosition.x - ContentManager.instance.carCurrent.transform.position.x);
					if (sH > 0 || sH < 0)
					{
						// The turn depends only on the finger's x delta: 10 px with TouchSpeed 0.2
						// gives -2 degrees about world Y.
						tempRot = touch.deltaPosition.x * -1 * TouchSpeed;
					}
				}
				ContentManager.instance.carCurrent.transform.Rotate(0, tempRot, 0, Space.World);
				platform.Rotate(0, tempRot, 0, Space.World);
				break;
				case Axis.VERTICAL:
				float vectorV = (new Vector3(0, touch.deltaPosition.y, 0) - new Vector3(0, ContentManager.instance.carCurrent.transform.position.y, 0)).magnitude;
				if (vectorV > 0)
				{
					float sV = Mathf.Sign(touch.deltaPosition.y - ContentManager.instance.carCurrent.transform.position.y);
					if (sV > 0 || sV < 0)
					{
						tempRot = touch.deltaPosition.y * -1 * TouchSpeed;
					}
				}
				ContentManager.instance.carCurrent.transform.Rotate(tempRot, 0, 0, Space.World);
				platform.Rotate(tempRot, 0, 0, Space.World);
				break;
			}
		}
	}
	//работа мышки
	private void Mouse()
	{
		Vector3 tempRot = Vector3.zero;
		float aSpeed = 0f;
		if (Input.GetMouseButtonDown(0))
		{
			lastPos = Input.mousePosition;
		}
		else
			if (Input.GetMouseButton(0))
			{
				// This is the drag since the last step, and its full length, off-axis part
				// included, sets the speed.
				tempRot = Input.mousePosition - lastPos;
				int sign = 0;
				switch (axis)
				{
					case Axis.HORIZONTAL:
					if (tempRot.x > 0)
					{
						sign = -1;
					}
					if (tempRot.x < 0)
					{
						sign = 1;
					}
					break;
					case Axis.VERTICAL:
					if (tempRot.y > 0)
					{
						sign = 1;
					}
					if (tempRot.y < 0)
					{
						sign = -1;
					}
					break;
				}
				// On the horizontal axis, a drag of (30, 40) with TouchSpeed 0.1 has positive x,
				// so sign is -1, length 50, and the turn is -5 degrees.
				aSpeed = sign * tempRot.magnitude * TouchSpeed;
				RotateMain(aSpeed);
				
				// Each step thus uses only the movement since the previous one.
				lastPos = Input.mousePosition;
			}
	}

	void Auto ()
	{
		if (autorotation)
		{
			// AutoSpeed is in degrees per physics step, not per second.
			RotateMain(AutoSpeed);
		}
	}

	/// <summary>
	/// Horizontal turns about world Y and vertical about world X. Without a current car nothing
	/// turns, platform included.
	/// </summary>
	void RotateMain(float speed)
	{
		switch (axis)
		{
			case Axis.HORIZONTAL:
			if (ContentManager.instance.carCurrent == null)
			{
				return;
			}
			ContentManager.instance.carCurrent.Rotate(0, speed, 0, Space.World);
			platform.Rotate(0, speed, 0, Space.World);
			break;
			case Axis.VERTICAL:
			if (ContentManager.instance.carCurrent == null)
			{
				return;
			}
			ContentManager.instance.carCurrent.Rotate(speed, 0, 0, Space.World);
			platform.Rotate(speed, 0, 0, Space.World);
			break;
		}
	}

	public enum RotationType
	{
		TOUCH, //тач-контроллер
		MOUSE, //мышь
	}

	public enum Axis
	{
		VERTICAL, //вертикальная ось
		HORIZONTAL //горизонтальная ось
	}
}
