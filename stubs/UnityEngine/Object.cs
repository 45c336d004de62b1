// Stand-in for the Unity engine (UnityEngine): a plain, engine-shaped replacement of the object, component
// and behaviour model that the game's scripts call. The engine itself is not rebuilt; EngineHost runs the
// messages, frames and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static void DontDestroyOnLoad(Object pTarget)
        {
            GameObject lObject = EngineHost.ObjectOf(pTarget);
            if (lObject != null)
                lObject.mKeepOnLoad = true;
        }

        public static void Destroy(Object pTarget)
        {
            GameObject lObject = pTarget as GameObject;
            if (lObject != null)
                EngineHost.DestroyObject(lObject);
            else if (pTarget is Component)
                EngineHost.DestroyComponent((Component)pTarget);
        }

        public static void DestroyObject(Object pTarget)
        {
            Destroy(pTarget);
        }

        public static T FindObjectOfType<T>() where T : class
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Collects only components of active objects, so asking for GameObject finds nothing here,
        /// whereas Unity can return GameObjects too.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : class
        {
            return EngineHost.sObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mKeepOnLoad;
        internal bool mDestroyed;
        private bool mActiveSelf = true;

        public GameObject(string pName)
        {
            name = pName;
            mComponents.Add(new Transform { mGameObject = this, name = pName });
            EngineHost.sObjects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)mComponents[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool pValue)
        {
            if (mActiveSelf == pValue)
                return;
            bool lWasActive = activeInHierarchy;
            mActiveSelf = pValue;
            if (lWasActive != activeInHierarchy)
                EngineHost.OnActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T lComponent = new T();
            lComponent.mGameObject = this;
            // The name is copied once, so renaming the object later leaves its components' names
            // behind, unlike Unity, where a component's name is its object's name.
            lComponent.name = name;
            mComponents.Add(lComponent);
            if (activeInHierarchy)
                EngineHost.Wake(lComponent);
            return lComponent;
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class
        {
            return mComponents.OfType<T>().ToArray();
        }

        /// <summary>
        /// Matches the exact name only, unlike Unity, which also accepts a slash-separated
        /// hierarchy path.
        /// </summary>
        public static GameObject Find(string pName)
        {
            return EngineHost.sObjects.FirstOrDefault(o => o.name == pName && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return mGameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>Nothing here turns a behaviour off by itself: its object's activity decides.</summary>
        public bool isActiveAndEnabled
        {
            get { return gameObject.activeInHierarchy; }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal MonoBehaviour mOwner;
        internal bool mDone;
        internal int mFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mEnableSent;

        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            return EngineHost.StartCoroutine(this, pRoutine);
        }
    }

    public class Transform : Component
    {
        private Transform mParent;
        private readonly List<Transform> mChildren = new List<Transform>();

        /// <summary>
        /// A plain stored value: moving a parent does not move its children, unlike Unity, where
        /// position is world-space and follows the parent.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 eulerAngles { get; set; }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        internal List<Transform> children
        {
            get { return mChildren; }
        }

        public void SetParent(Transform pParent)
        {
            bool lWasActive = gameObject.activeInHierarchy;
            if (mParent != null)
                mParent.mChildren.Remove(this);
            mParent = pParent;
            if (mParent != null)
                mParent.mChildren.Add(this);
            if (lWasActive != gameObject.activeInHierarchy)
                EngineHost.OnActiveChanged(gameObject, gameObject.activeInHierarchy);
        }
    }
}
