/*
 * Forwards Unity's 3D and 2D physics callbacks on its GameObject to public delegate fields,
 * passing the collision or collider along with this component, so a single handler can tell which
 * object was hit. mColliderType lets handlers identify the object's role. The Enter and Stay
 * collision delegates fire only when the other object also carries a ColliderMessage. The Tag
 * variants and every trigger delegate fire for any contact. Delegates left null are skipped.
 */
using UnityEngine;

public class ColliderMessage : MonoBehaviour {
    public enum ColliderType
    {
        None,
        CommonCube,
        Bullet,
        DieBorder,
        Launch,
        Recycle,
    }
    /// <summary>
    /// Stays None unless set, so handlers that switch on the type need each object configured.
    /// </summary>
    public ColliderType mColliderType = ColliderType.None;

    /// <summary>
    /// Invoked on every 2D collision enter, after ED_CollisionEnter2D, whether or not the other
    /// object has a ColliderMessage.
    /// </summary>
    public ED_2Param<Collision2D, ColliderMessage> ED_CollisionTag2D;
    public ED_2Param<Collision2D, ColliderMessage> ED_CollisionEnter2D;
    public ED_2Param<Collision2D, ColliderMessage> ED_CollisionStay2D;

    public ED_2Param<Collider2D, ColliderMessage> ED_TriggerEnter2D;
    public ED_2Param<Collider2D, ColliderMessage> ED_TriggerStay2D;
    public ED_2Param<Collider2D, ColliderMessage> ED_TriggerExit2D;

    public ED_2Param<Collision, ColliderMessage> ED_CollisionTag;
    public ED_2Param<Collision, ColliderMessage> ED_CollisionEnter;
    public ED_2Param<Collider, ColliderMessage> ED_TriggerEnter;
   
    void OnCollisionEnter(Collision ball)
    {
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();
        // The other object's component is only checked for presence; the handler receives the
        // Collision and this component, not ball_cm.
        if (ball_cm != null && ED_CollisionEnter != null)
        {
            ED_CollisionEnter(ball, this);
        }
        if (ED_CollisionTag != null)
        {
            ED_CollisionTag(ball, this);
        }
    }
    void OnTriggerEnter(Collider ball)
    {
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();

        if (ED_TriggerEnter != null)
        {
            ED_TriggerEnter(ball, this);
        }
    }

    void OnCollisionEnter2D(Collision2D ball)
    {
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();

        if (ball_cm != null && ED_CollisionEnter2D != null)
        {
            ED_CollisionEnter2D(ball, this);
        }
        if (ED_CollisionTag2D != null)
        {
            ED_CollisionTag2D(ball, this);
        }
    }
    void OnCollisionStay2D(Collision2D ball)
    {
        // Stay runs every physics step while contact lasts, so this lookup repeats each step.
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();

        if (ball_cm != null && ED_CollisionStay2D != null)
        {
            ED_CollisionStay2D(ball, this);
        }
    }

    void OnTriggerEnter2D(Collider2D ball)
    {
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();

        if (ED_TriggerEnter2D != null)
        {
            ED_TriggerEnter2D(ball, this);
        }
    }
    void OnTriggerExit2D(Collider2D ball)
    {
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();

        if (ED_TriggerExit2D != null)
        {
            ED_TriggerExit2D(ball, this);
        }
    }

    void OnTriggerStay2D(Collider2D ball)
    {
        ColliderMessage ball_cm = ball.gameObject.GetComponent<ColliderMessage>();

        if (ED_TriggerStay2D != null)
        {
            ED_TriggerStay2D(ball, this);
        }
    }
}
