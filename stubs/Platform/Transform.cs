// Stand-in for the engine's Transform: parent and children, positions through the parents, scale, rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// localPosition stays as it is, unlike the engine's SetParent, which by default keeps the
        /// world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (mParent != null)
                mParent.mChildren.Remove(this);
            else
                Engine.mRoots.Remove(gameObject);
            mParent = newParent;
            if (mParent != null)
                mParent.mChildren.Add(this);
            else if (!gameObject.mDestroyed)
                Engine.mRoots.Add(gameObject);
            gameObject.UpdateActive();
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        /// <summary>
        /// Adds parent positions only; the engine also applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        /// <summary>
        /// Only the z angle counts here; the engine's up uses the full rotation.
        /// </summary>
        public Vector3 up
        {
            get
            {
                float angle = eulerAngles.z * Mathf.Deg2Rad;
                return new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0);
            }
        }

        /// <summary>Finds a child by name, or a descendant by a path such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in current.mChildren)
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                if (found == null)
                    return null;
                current = found;
            }
            return current;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }
}
