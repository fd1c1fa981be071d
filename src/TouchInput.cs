/*
 * Each frame, every touch that begins over a 2D collider sends OnTouchUp, with the hit point, to
 * that object.
 */
using UnityEngine;
 
public class TouchInput : MonoBehaviour
{
    private void Update()
    {
        foreach (Touch touch in Input.touches) 
        {
            // A raycast with a zero direction tests only the point under the finger.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);
 
            if(hit.collider != null) 
            {
                var touchedGameObject = hit.transform.gameObject;
                if (touch.phase == TouchPhase.Began)
                {
                    touchedGameObject.SendMessage("OnTouchUp", hit.point, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
