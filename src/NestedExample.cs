using UnityEngine;
using JalleLix;

/// <summary>
/// A concrete, non-generic subclass of ReorderableArray gives Unity a type it can serialize, so
/// each list needs its own class.
/// </summary>
public class NestedExample : MonoBehaviour
{
	[System.Serializable]
	public class ExampleChild
	{
		/// <summary>
		/// Draws each nested element on a single row.
		/// </summary>
		[Reorderable(singleLine = true)]
		public NestedChildList nested;
	}

	[System.Serializable]
	public class NestedChild
	{
		public float myValue;
	}

	[System.Serializable]
	public class NestedChildCustomDrawer
	{
		public bool myBool;
		public GameObject myGameObject;
	}
	
	[System.Serializable]
	public class ExampleChildList : ReorderableArray<ExampleChild> {}
	
	[System.Serializable]
	public class NestedChildList : ReorderableArray<NestedChildCustomDrawer> {}

	[Reorderable] // (Optional) If all you want is a few script settings, you can put "[Reorderable]" directly on the field!
	public ExampleChildList list;
}
