/*
 * Hooks into a ColliderMessage on this GameObject so its trigger-enter events reach the handler
 * below.
 */
using UnityEngine;

public class DestroyBorder : MonoBehaviour {

    // Use this for initialization
    private void Awake() {
        // Requires a ColliderMessage here; otherwise GetComponent yields null and the subscription
        // throws.
        var colliderMessage = gameObject.GetComponent<ColliderMessage>();
        colliderMessage.ED_TriggerEnter2D += OnColliderMessageEnter;
    }

    private void OnColliderMessageEnter(Collider2D ball, ColliderMessage sender)
    {
    }
}
