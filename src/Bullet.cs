/*
 * Follows a ball through its launch cycle using trigger contacts. Entering a Launch collider marks
 * it launched. Entering a Recycle collider while launched clears the flag, stops the ball and
 * raises ED_OnRecycle.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    /// <summary>
    /// Raised when a launched ball reaches a recycle collider, with the ball's landing position.
    /// </summary>
    public ED_2Param<Bullet, Vector3 > ED_OnRecycle;

    public Rigidbody sRigidbody;
    public SphereCollider sSphereCollider;
    public bool isLaunch = false;

    /// <summary>
    /// 该球已调用发射方法次数
    /// </summary>
    public int LaunchTimes { get; set; }

    Vector3 m_preVelocity = Vector3.zero;
    /// <summary>
    /// Subscribes to the ColliderMessage on the same object, so one must be present there; the
    /// rigidbody and collider are cached for other code.
    /// </summary>
    private void Awake()
    {
        ColliderMessage message = gameObject.GetComponent<ColliderMessage>();
        message.ED_TriggerEnter += EventTriggerEnter;

        sRigidbody = gameObject.GetComponent<Rigidbody>();
        sSphereCollider = gameObject.GetComponent<SphereCollider>();
    }

    void EventTriggerEnter(Collider ball, ColliderMessage p2)
    {
        
        // Contacts whose object has no ColliderMessage are ignored.
        ColliderMessage Target = ball.gameObject.GetComponent<ColliderMessage>();
        if (Target != null)
        {
            if (!isLaunch)
            {
                if (Target.mColliderType == ColliderMessage.ColliderType.Launch)
                {
                    isLaunch = true;
                }
            }
            else
            {
                if (Target.mColliderType == ColliderMessage.ColliderType.Recycle && isLaunch)
                {
                    // Clearing the flag first means a second Recycle contact before the next
                    // launch does not raise the event again.
                    isLaunch = false;
                    sRigidbody.velocity = Vector3.zero;//解决小球与发射口碰撞残留速度问题
                    if (ED_OnRecycle != null)
                    {
                        ED_OnRecycle(this, p2.transform.position);
                    }
                }
            }
        }
    }
}
