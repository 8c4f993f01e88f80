/*
 * Moves the object in a horizontal circle of radius _xFloatDist around its start position while it
 * bobs one unit up and down.
 */
using UnityEngine;

namespace FSP_Samples
{
	public class FloatAnimation : MonoBehaviour 
	{
        // Private variables
        private Vector3 _initialPos;
        private float _angle = 0.0f;
        private float _angleY = 0;

        // Public settings
        public float _xFloatDist = 1.0f;
          
        void Start()
		{
			// Cache
            this._angle = Random.Range(0.0f, 360.0f);
            // Random starting phases keep copies from moving in step.
            this._angleY = Random.Range(0.0f, 360.0f);
            this._initialPos = this.transform.position;
		}
        void Update() 
		{
            // The degree angle gains 100 per second, so one circle takes 3.6 s; the sine bob takes
            // about 6.28 s.
            this._angle += Time.deltaTime * 100.0f;
            this._angleY += Time.deltaTime;
            
            this.transform.position = (this._initialPos) +
                                      Quaternion.AngleAxis(this._angle, new Vector3(0, 1.0f, 0)) * 
                                      (new Vector3(this._xFloatDist, 0.0f, 0.0f)) + 
                                      Mathf.Sin(this._angleY) * 
                                      (new Vector3(0, 1.0f, 0));
		}
	}
}
