using UnityEngine;

namespace FSP_Samples
{
	public class CubeMove : MonoBehaviour
	{
		// Private members
		private Vector3 _initialPos;		// Keep track of our initial position
		private Quaternion _initialRot;		// Keep track of our initial rotation
		
		// Initialization
		private void Start()
		{
			// Store our initial settings
			this._initialPos = this.gameObject.transform.position;
			this._initialRot = this.gameObject.transform.rotation;
			
			// Set a start force
			this.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(300.0f, 0.0f, 0.0f));
		}
		
		private void Update()
		{
		}
		
		// Reset function, we call this externally when needed
		public void Reset()
		{
			this.gameObject.transform.position = this._initialPos;
			this.gameObject.transform.rotation = this._initialRot;
			// Moving the object back does not clear the Rigidbody's velocity, so this force adds
			// to any remaining motion.
			this.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(300.0f, 0.0f, 0.0f));
		}
	}
}
