/*
 * A serializable sphere, a transform plus a radius defaulting to 0.5, that DrawDebug paints as
 * green filled and wire gizmos, skipping the drawing while no transform is set.
 */
using UnityEngine;

namespace TORVILOR
{
        [System.Serializable]
        public class SpringCollider
        {
            public Transform transform;
            public float Radius = 0.5f;

            public void DrawDebug()
            {
                if (transform)
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawSphere(transform.position, Radius);
                    Gizmos.DrawWireSphere(transform.position, Radius);
                }
            }
        }
}
