/*
 * Holds MyClass entries twice: once as a plain array and once as a reorderable list that names
 * GameObject and gameObject as its surrogate.
 */
using UnityEngine;
using JalleLix;

public class SurrogateTest : MonoBehaviour
{
	[System.Serializable]
	public class MyClass
	{
		public string name;
		public GameObject gameObject;
	}

	[SerializeField] private MyClass[] objects;

	[System.Serializable]
	public class MyClassArray : ReorderableArray<MyClass> {}

	[SerializeField, Reorderable(surrogateType = typeof(GameObject), surrogateProperty = "gameObject")]
	private MyClassArray myClassArray;
}
