/*
 * Holds per-level camera values, namely two presets of field of view with X and Z border pairs for
 * the largest and smallest sizes, plus a default position, rotation and focus. Awake passes the
 * component to BattleCamera.Instance, so that instance must already exist.
 */
using UnityEngine;

using System;
using Random = UnityEngine.Random;
using System.Xml.Serialization;


	public class CameraLevelSettings : MonoBehaviour {

        public Preset MaxSize = new Preset { FieldOfView = 35, ZBorders = new Vector2(-1.5f, 1.5f), XBorders = new Vector2(9.5f, 9.5f) };
        public Preset MinSize = new Preset { FieldOfView = 20, ZBorders = new Vector2(-3f, 5.7f), XBorders = new Vector2(5, 11.5f) };
        [Serializable]
		public class Preset {
			public float FieldOfView;
            public Vector2 ZBorders;
            public Vector2 XBorders;
		}
        public Vector3 DefaultPosition = new Vector3(9.5f, 16.4f, 0);
        public Vector3 DefaultRotation = new Vector3(59, 270, 0);
        public float DefaultFocus = 35;


        // Use this for initialization
        void Awake()
        {
            BattleCamera.Instance.Initialize(this);
        } 

        // Update is called once per frame
        void Update ()
        {
        
        }
}
