// Stand-in for Unity's Standard Assets (Utility/AutoMoveAndRotate). This is not the real package,
// only a small version written from what the game scripts call.
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>Moves and turns its object at a steady rate every frame.</summary>
    public class AutoMoveAndRotate : MonoBehaviour
    {
        public Vector3andSpace moveUnitsPerSecond = new Vector3andSpace();
        public Vector3andSpace rotateDegreesPerSecond = new Vector3andSpace();
        public bool ignoreTimescale;

        Vector3 startPosition;
        Quaternion startRotation = Quaternion.identity;

        void Awake()
        {
            startPosition = transform.localPosition;
            startRotation = transform.localRotation;
        }

        void Update()
        {
            transform.Translate(moveUnitsPerSecond.value * Time.deltaTime, moveUnitsPerSecond.space);
            transform.Rotate(rotateDegreesPerSecond.value * Time.deltaTime, rotateDegreesPerSecond.space);
        }

        /// <summary>Puts the object back where it was when it woke.</summary>
        public void Reset()
        {
            transform.localPosition = startPosition;
            transform.localRotation = startRotation;
        }

        [Serializable]
        public class Vector3andSpace
        {
            public Vector3 value;
            public Space space = Space.Self;
        }
    }
}
