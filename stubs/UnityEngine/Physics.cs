// Stand-in for Unity's 2D rendering and physics pieces the game calls: Sprite, SpriteRenderer, an
// orthographic Camera on a 720x1280 screen, BoxCollider2D, a point raycast and trigger enter
// messages. Nothing is drawn. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        internal const float ScreenWidth = 720f;
        internal const float ScreenHeight = 1280f;
        public float orthographicSize = 5f;

        /// <summary>
        /// Any Camera found counts as main here; Unity wants an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unity maps from the real screen size and the camera's rotation; here only the fixed
            // screen and the camera position count.
            var unitsPerPixel = 2f * orthographicSize / ScreenHeight;
            var center = transform.position;
            return new Vector3(center.x + (position.x - ScreenWidth / 2f) * unitsPerPixel,
                center.y + (position.y - ScreenHeight / 2f) * unitsPerPixel, center.z + position.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract bool Overlaps(Collider2D other);
        internal abstract bool Contains(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>Half the box in world units, scaled with the transform.</summary>
        private Vector2 Half
        {
            get
            {
                var scale = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
            }
        }

        internal override bool Overlaps(Collider2D other)
        {
            // Only box against box, unrotated and without offset, is handled here; Unity's 2D
            // colliders take any shape and rotation.
            var box = (BoxCollider2D)other;
            Vector2 a = transform.position, b = box.transform.position, half = Half, otherHalf = box.Half;
            return Math.Abs(a.x - b.x) < half.x + otherHalf.x && Math.Abs(a.y - b.y) < half.y + otherHalf.y;
        }

        internal override bool Contains(Vector2 point)
        {
            Vector2 center = transform.position, half = Half;
            return Math.Abs(point.x - center.x) <= half.x && Math.Abs(point.y - center.y) <= half.y;
        }
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Only the zero-direction case: the collider under the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = Colliders().FirstOrDefault(collider => collider.Contains(origin));
            return new RaycastHit2D { transform = hit == null ? null : hit.transform };
        }

        /// <summary>Sends OnTriggerEnter2D to both sides when a pair with a trigger starts to overlap.</summary>
        internal static void Step()
        {
            // No stay or exit messages are sent and no Rigidbody2D is needed here, unlike Unity.
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b) && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
            touching = now;
        }

        private static List<Collider2D> Colliders() { return World.Live<Collider2D>().Where(c => c.enabled).ToList(); }

        private static void Enter(Collider2D self, Collider2D other)
        {
            self.gameObject.components.OfType<MonoBehaviour>().ToList()
                .ForEach(behaviour => World.Send(behaviour, "OnTriggerEnter2D", other));
        }
    }
}
