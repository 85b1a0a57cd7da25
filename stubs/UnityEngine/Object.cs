// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, RectTransform, Behaviour,
// MonoBehaviour. Destroyed objects compare equal to null; life-cycle messages are found by reflection (private and
// inherited methods included) and run by Engine, the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    /// <summary>
    /// Unity's enum also has Capsule, Cylinder, Plane and Quad and gives Cube the value 3, so a
    /// cast of PrimitiveType to int gives 1 for Cube in this stub but 3 in Unity.
    /// </summary>
    public enum PrimitiveType { Sphere, Cube }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int sNextId = 1;
        [NonSerialized] int mId = sNextId++;
        [NonSerialized] internal bool mDestroyed;
        [NonSerialized] string mName = string.Empty;

        public virtual string name { get { return mName; } set { mName = value; } }
        public int GetInstanceID() { return mId; }
        /// <summary>
        /// Unity writes the full type name, as in "Player (UnityEngine.GameObject)", while this
        /// stub uses the short name, giving "Player (GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.mDestroyed, bn = b is null || b.mDestroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, fails this cast here with an InvalidCastException, while Unity
            // clones such assets.
            GameObject source = original is GameObject go ? go : ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Prefab.Clone(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, worldPositionStays);
            clone.PlaceInScene();
            Engine.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.QueueDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
            // Unity warns and ignores a non-root target, while this stub climbs to the root and
            // marks the whole hierarchy.
            if (go != null) go.transform.root.gameObject.mDontDestroy = true;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> mComponents = new List<Component>();
        [NonSerialized] internal Transform mTransform;
        [NonSerialized] internal bool mActiveSelf = true;
        [NonSerialized] internal bool mInScene;
        [NonSerialized] internal bool mDontDestroy;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool inScene, bool rect = false)
        {
            this.name = name;
            mTransform = rect ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (inScene) PlaceInScene();
        }

        internal void PlaceInScene()
        {
            foreach (Transform t in transform.SelfAndDescendants())
            {
                GameObject g = t.gameObject;
                if (g.mInScene) continue;
                g.mInScene = true;
                foreach (Component c in g.mComponents) Engine.Register(c);
            }
            if (transform.parent == null) Engine.AddRoot(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy { get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            if (!mInScene) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (mInScene)
            {
                Engine.Register(c);
                if (activeInHierarchy) Engine.Awake(c);
            }
            return c;
        }
        internal void AddLoadedComponent(Component c) { c.mGameObject = this; mComponents.Add(c); }

        public T GetComponent<T>() { foreach (Component c in mComponents) if (c is T t && !c.mDestroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in mComponents) if (type.IsInstanceOfType(c) && !c.mDestroyed) return c; return null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in mComponents) if (c is T t && !c.mDestroyed) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (Transform t in transform.SelfAndDescendants())
                if (includeInactive || t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
                if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents<T>());
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            // Every parent is searched whether active or not, while Unity's GetComponentInParent
            // by default returns only components on active GameObjects.
            for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // No check of activeInHierarchy is made, so an inactive GameObject still gets the
            // message here, while Unity sends no messages to inactive objects.
            foreach (Component c in mComponents.ToArray())
            {
                if (!(c is MonoBehaviour) || c.mDestroyed) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                Engine.Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy && (go.name == name || (name.Contains("/") && go.transform.Path() == name.TrimStart('/')))) return go;
            return null;
        }
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>().radius = 0.5f;
            else go.AddComponent<BoxCollider>();
            // Unity also adds a MeshFilter holding the primitive's mesh, which this stub leaves
            // out.
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;
        [NonSerialized] internal bool mAwoken, mStarted;
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
        // Whether the engine runs this component's Update: Behaviours only while enabled.
        internal virtual bool Runs { get { return mGameObject.activeInHierarchy; } }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (mAwoken && gameObject.activeInHierarchy) Engine.SendLifeCycle(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return mEnabled && gameObject.activeInHierarchy; } }
        internal override bool Runs { get { return mEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, mParent)) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (mParent != null) mParent.mChildren.Remove(this); else Engine.RemoveRoot(gameObject);
            mParent = p;
            if (p != null) p.mChildren.Add(this); else if (gameObject.mInScene) Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p != null && p.gameObject.mInScene && !gameObject.mInScene) gameObject.PlaceInScene();
            if (gameObject.mInScene)
            {
                if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
                else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
            }
        }
        static float Div(float a, float b) { return Math.Abs(b) < 1E-9f ? a : a / b; }

        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }
        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = mParent == null ? null : mParent.mChildren;
            // A root transform is left in place here, while Unity reorders root GameObjects within
            // the scene's hierarchy.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.mChildren) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in mChildren.ToArray())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }
        internal string Path() { return mParent == null ? name : mParent.Path() + "/" + name; }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return mParent == null ? local : mParent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = mParent == null ? p : mParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    // UI transform of the stand-in: anchors and pivots are the centre, anchoredPosition is the local x/y.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
        // The rectangle on screen, a stand-in addition for the host (the Canvas root sits at the screen centre with scale 1, so world x/y are pixels).
        public Rect ScreenRect()
        {
            Vector3 p = position, s = lossyScale;
            float w = sizeDelta.x * Math.Abs(s.x), h = sizeDelta.y * Math.Abs(s.y);
            return new Rect(p.x - w / 2, p.y - h / 2, w, h);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The cam argument is not used and true is always returned, with the screen point
            // taken directly as world x/y, while Unity projects the point through the camera and
            // returns false when it cannot reach the rectangle's plane.
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }
}
