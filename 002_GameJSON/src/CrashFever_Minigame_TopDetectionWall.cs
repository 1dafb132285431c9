/*
 * When an object leaves this trigger, puts it on layer 8 if its position is at or above the box's
 * vertical center, else on layer 0.
 */
using UnityEngine;

public class CrashFever_Minigame_TopDetectionWall : MonoBehaviour
{
    private void OnTriggerExit2D(Collider2D collision)
    {
        float topLine = this.gameObject.GetComponent<BoxCollider2D>().bounds.center.y;
        if (collision.gameObject.transform.position.y >= topLine)
        {
            collision.gameObject.layer = 8;
        }else
        {
            collision.gameObject.layer = 0;
        }
    }
}
