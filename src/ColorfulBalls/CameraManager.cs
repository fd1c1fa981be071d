namespace ColorfulBalls {
    using UnityEngine;
    
    public class CameraManager : MonoBehaviour {
        // Main camera
        private Camera _mainCamera;
        // How much should the camera shake?
        private float _shakeAmount;
        
        /* It initializes the camera manager */
        public void Init() {
            // Must run before any shake, since BeginShake and StopShake use the cached camera.
            _mainCamera = Camera.main;
        }

        /* It returns the main camera */
        public Camera GetMainCamera() {
            return _mainCamera;
        }
        
        /* It inverts the color of the main camera */
        public void InvertColor() {
            _mainCamera.backgroundColor = Utils.InvertColorUtil.InvertColor(_mainCamera.backgroundColor);
        }
    
        /* It's called to shake the camera */
        public void ShakeCamera(float amount, float length) {
            _shakeAmount = amount;
            // Jitters every 0.01 s until StopShake. Repeated calls add more repeats, and one
            // CancelInvoke stops them all.
            InvokeRepeating("BeginShake", 0f, 0.01f);
            Invoke("StopShake", length);
        }
        
        /* It shakes the camera using random offsets */
        private void BeginShake() {
            if (_shakeAmount > 0) {
                var cameraPosition = _mainCamera.transform.position;
                
                // Offset lies in [-amount, amount). With amount 0.07 and Random.value 0.25 it is
                // -0.035.
                var offsetX = Random.value * _shakeAmount * 2 - _shakeAmount;
                var offsetY = Random.value * _shakeAmount * 2 - _shakeAmount;

                // Offsets add up on the current position, so the camera wanders until StopShake.
                cameraPosition.x += offsetX;
                cameraPosition.y += offsetY;
                _mainCamera.transform.position = cameraPosition;
            }
        }
        
        /* It stops the camera from shaking */
        private void StopShake() {
            CancelInvoke("BeginShake");
            // Resets to a fixed pose rather than the one before the shake, so the camera's rest
            // pose must be (0, 0, -20).
            _mainCamera.transform.localPosition = new Vector3 (0f, 0f, -20f); 
        }
    }
}
