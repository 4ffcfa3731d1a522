/*
 * Trigger zone that destroys objects entering with a circle collider and tells the main screen to
 * remove any GachaBall among them.
 */
using UnityEngine;

public class GachaFallout : MonoBehaviour
{
    [SerializeField]
    private ScreenGachaMachineMain screenGachaMachineMain;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other is CircleCollider2D)
        {
            // Unity defers Destroy to the end of the frame, so GetComponent below still finds the
            // ball.
            Destroy(other.gameObject);
            
            GachaBall ball = other.gameObject.GetComponent<GachaBall>();
            if (ball != null)
            {
                this.screenGachaMachineMain.RemoveBall(ball);
            }
        }
    }
}
