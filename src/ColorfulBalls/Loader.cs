using UnityEngine;

namespace ColorfulBalls {
    /* It loads the game manager */
    public class Loader : MonoBehaviour {
        /* GameManager to load upon scene load */
        public GameManager gameManager; 
        
        private void Awake() {
            // Creates the GameManager from the assigned prefab on scene load.
            Instantiate(gameManager);
        }
    }
}
