/*
 * A ScriptableObject asset, made from the Create menu, that holds a private reorderable list of
 * records. The Reorderable attribute points elementNameProperty at each record's myString.
 */
using UnityEngine;
using JalleLix;

[CreateAssetMenu(fileName = "New ScriptableObject Example", menuName = "ScriptableObject Example")]
public class ScriptableObjectExample : ScriptableObject
{
	[System.Serializable]
	private struct MyObject
	{
		public bool myBool;
		public float myValue;
		public string myString;
	}
	
	[System.Serializable]
	private class MyList : ReorderableArray<MyObject> {}
	
	[SerializeField, Reorderable(paginate = true, pageSize = 0, elementNameProperty = "myString")]
	private MyList list;
}
