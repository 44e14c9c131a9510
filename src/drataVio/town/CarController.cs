using UnityEngine;

namespace drataVio.town {
    /// <summary>
    /// Drives a car forward along its local x axis and destroys it after a fixed distance.
    /// </summary>
    public class CarController : MonoBehaviour {

        public float minSpeed;
        public float maxSpeed;

        private float _speed;

        private void Start() {
            
            _speed = Random.Range(minSpeed, maxSpeed);
            // Lifetime covers 15 units of travel at the chosen speed, e.g. 5 s at speed 3.
            Destroy(gameObject, 15 / _speed);
            
        }
        
        private void Update() {
            
            transform.Translate(Vector3.right * _speed * Time.deltaTime);
            
        }
        
    }
}
