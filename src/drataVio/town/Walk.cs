/*
 * Walks an object around a loop of waypoints by setting its Rigidbody velocity, starting at
 * curWaypoint, and turns it to face each target.
 */
using UnityEngine;

namespace drataVio.town {
    public class Walk : MonoBehaviour {

        public Transform[] Waypoints;

        public float Speed;
        public int curWaypoint;

        private Rigidbody _rigidBody;

        private int _waypoint;
        
        private Vector3 _target;

        void Start () {

            _rigidBody = GetComponent<Rigidbody>();

            _waypoint = curWaypoint;

            NextWaypoint();

        }

        private void NextWaypoint () {

            _target = Waypoints[_waypoint].position;

            var moveDirection = _target - transform.position;
            // Velocity is set once per waypoint, not every frame, so the body keeps that heading
            // until the next switch.
            _rigidBody.velocity = moveDirection.normalized * Speed;
            transform.LookAt(_target);

        }

        void Update () {
            
            // A squared distance under 1 means within one unit; the index then advances and wraps
            // to 0 after the last waypoint.
            if ((_target - transform.position).sqrMagnitude < 1) {
                
                _waypoint++;

                if (_waypoint >= Waypoints.Length) {

                    _waypoint = 0;

                }
                
                NextWaypoint();
            
            }

        }
        
    }
}
