// Stand-in for Unity's Transform: position, scale and euler angles, with children that move and scale
// with their parent. Rotation does not turn children. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        internal Transform()
        {
        }

        public Transform parent { get { return parentTransform; } }

        public Quaternion rotation
        {
            get { return new Quaternion { euler = eulerAngles }; }
            set { eulerAngles = value.euler; }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Multiply(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get
            {
                return parentTransform == null
                    ? localPosition
                    : parentTransform.position + Multiply(parentTransform.lossyScale, localPosition);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parentTransform.position, scale = parentTransform.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            // Only the world position is kept; Unity also keeps world rotation and scale by
            // changing the local ones.
            if (worldPositionStays)
            {
                position = world;
            }
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
    }
}
