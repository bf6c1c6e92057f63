// Stand-in for Unity: Transform, a pose in its parent's space that its children follow. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // As in Unity, a zero quaternion (new Quaternion()) stands for no rotation.
        static Quaternion Valid(Quaternion q) => q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0 ? Quaternion.identity : q;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = Valid(value); }

        public Vector3 position
        {
            get => parentTransform ? parentTransform.TransformPoint(localPos) : localPos;
            set => localPos = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parentTransform ? parentTransform.rotation * localRot : localRot;
            set => localRot = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * Valid(value) : Valid(value);
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform ? parentTransform.root : this;

        /// <summary>Moves under p (or to the scene's root), keeping the world pose.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        /// <summary>Turns by angle degrees about axis, in local space.</summary>
        public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);
        /// <summary>Moves by (x, y, z) in local space.</summary>
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
    }
}
