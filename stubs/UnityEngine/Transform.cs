// Stand-in for the Unity engine's Transform: parent and children, local and world position and
// scale. Rotation is stored but does not move positions (the game is flat 2D). Setting the
// parent keeps the world position and scale, as under the engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        /// <summary>
        /// Internal in this stub and a plain per-axis product of the local scales up the chain,
        /// while Unity's lossyScale is public and also takes rotation into account.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? _localScale : Mul(parentTransform.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return _localPosition;
                return parentTransform.position + Mul(parentTransform.lossyScale, _localPosition);
            }
            set
            {
                _localPosition = parentTransform == null ? value : Div(value - parentTransform.position, parentTransform.lossyScale);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (value == null) value = null; // a destroyed parent counts as none
                if (ReferenceEquals(value, parentTransform)) return;
                if (value != null && value.IsChildOf(this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of one of its children.");
                    return;
                }
                Vector3 worldPosition = position, worldScale = lossyScale;
                GameObject.ChangeHierarchy(owner, () =>
                {
                    if (parentTransform != null) EngineLoop.RemoveRef(parentTransform.children, this);
                    parentTransform = value;
                    if (value != null) value.children.Add(this);
                    position = worldPosition;
                    _localScale = value == null ? worldScale : Div(worldScale, value.lossyScale);
                });
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, where
        /// Unity throws a UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
