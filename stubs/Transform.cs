// Stands in for the Unity engine: Transform, a position and rotation within a hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position
        {
            // Position ignores scale, unlike Unity, where a parent's scale also stretches a
            // child's offset.
            get => parentTransform == null ? localPosition : parentTransform.rotation * localPosition + parentTransform.position;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == parentTransform) { return; }
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            else { gameObject.scene?.roots.Remove(gameObject); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); }
            else { gameObject.scene = SceneManagement.SceneManager.active; gameObject.scene.roots.Add(gameObject); }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        /// <summary>
        /// Only a direct child's exact name matches, and a slash path is not followed, unlike
        /// Unity.
        /// </summary>
        public Transform Find(string childName) => children.Find(c => c.name == childName);

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }
}
