/*
 * Raises ED_OnGameOver when a CommonCube-type collider enters this object's trigger. It then
 * clears the handler, so game-over fires once per subscription.
 */
using UnityEngine;

public class DieDetection : MonoBehaviour
{
    public ED_Void ED_OnGameOver;

    private void Awake()
    {
        ColliderMessage message = gameObject.GetComponent<ColliderMessage>();
        message.ED_TriggerEnter += OnSomeThingTriggerEnter;
    }

    void OnSomeThingTriggerEnter(Collider ball, ColliderMessage p2)
    {
        ColliderMessage Target = ball.gameObject.GetComponent<ColliderMessage>();
        if (Target != null && Target.mColliderType == ColliderMessage.ColliderType.CommonCube)
        {
            if (ED_OnGameOver != null)
            {
                ED_OnGameOver();
                ED_OnGameOver = null;
            }
        }
    }

}
