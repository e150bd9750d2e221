// Stand-in for the Unity engine's objects (Object, GameObject, Component, Behaviour, Transform),
// which can't be had here: a plain scene graph with Unity's rules for activation, cloning,
// destroying and world poses. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Unity writes the type with its namespace, as in "(UnityEngine.GameObject)". This
            // stub uses the bare type name.
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            // Unity refuses to destroy a Transform component and logs an error. Here a Transform
            // is queued like any other component and later taken out of its object's component
            // list.
            if (!IsNull(obj))
            {
                World.doomed.Add(obj);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// A null original fails here with a NullReferenceException once source is used in
        /// CopyObjects, while Unity throws an ArgumentException saying the object to instantiate is
        /// null.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = World.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            if (clone.activeInHierarchy)
            {
                World.Activate(clone);
            }
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>The live components of that type on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject>() always comes back
            // empty here, whereas Unity returns the active game objects; Unity also promises no
            // particular order.
            return World.All<Component>().FindAll(c => c is T && c.gameObject.activeInHierarchy).ConvertAll(c => (T)(Object)c).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        Transform ownTransform;
        /// <summary>
        /// In Unity, tag is a property that throws for a tag not defined in the project, and layer
        /// is kept within 0 to 31. These plain fields accept any string and any number.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            World.objects.Add(this);
            foreach (Type type in types)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (ownTransform.parentT == null || ownTransform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            World.ActivityChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            if (c is Transform)
            {
                ownTransform = (Transform)c;
            }
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy)
            {
                ((MonoBehaviour)c).Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        /// <summary>
        /// Unity's Component.tag can also be set; here it is read-only.
        /// </summary>
        public string tag
        {
            get { return owner.tag; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        /// <summary>Called on an engine component's clone after its fields were copied.</summary>
        internal virtual void AfterClone()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    EnabledChanged();
                }
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(localRotation) * ((parentT == null ? point : parentT.InverseTransformPoint(point)) - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>With worldPositionStays the world pose is kept, as in Unity.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            parentT = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(scale.x, p.x), Divide(scale.y, p.y), Divide(scale.z, p.z));
            }
            World.ActivityChanged(gameObject, was);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // For an object without a parent, Unity gives its index among the scene's root
            // objects; here that is always 0. Likewise, SetSiblingIndex below leaves root objects
            // where they are, where Unity would reorder them.
            return parentT == null ? 0 : parentT.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }
    }

    /// <summary>
    /// This class has none of Unity's rect layout members, such as anchors, pivot or size. It only
    /// marks an object built with RectTransform among its types.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    /// <summary>The scene: every live object, the destroys due at the end of the frame, cloning.</summary>
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();

        internal static List<T> All<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T && !c.destroyed)
                    {
                        list.Add((T)c);
                    }
                }
            }
            return list;
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && go.activeInHierarchy)
                {
                    ((MonoBehaviour)c).Wake();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).Sleep();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void FlushDestroys()
        {
            while (doomed.Count > 0)
            {
                Object obj = doomed[0];
                doomed.RemoveAt(0);
                if (obj.destroyed)
                {
                    continue;
                }
                if (obj is GameObject)
                {
                    var go = (GameObject)obj;
                    if (go.activeInHierarchy)
                    {
                        Deactivate(go);
                    }
                    if (go.transform.parentT != null)
                    {
                        go.transform.parentT.children.Remove(go.transform);
                    }
                    Kill(go);
                }
                else if (obj is Component)
                {
                    var c = (Component)obj;
                    if (c is MonoBehaviour)
                    {
                        ((MonoBehaviour)c).Sleep();
                        ((MonoBehaviour)c).Send("OnDestroy");
                    }
                    c.owner.components.Remove(c);
                    c.destroyed = true;
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                // Every script in a destroyed hierarchy gets OnDestroy here, as does a single
                // destroyed script above, even one whose object never became active. Unity sends
                // OnDestroy only to scripts on objects that were active before.
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).Send("OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            doomed.Clear();
        }

        /// <summary>
        /// Copies a hierarchy as Instantiate does: serialized fields are copied and references into
        /// the copied hierarchy are pointed at the copies. Nothing is woken here.
        /// </summary>
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject root = CopyObjects(source, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            return root;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.active = source.active;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.parentT = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            bool script = source is MonoBehaviour;
            Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
            for (Type t = source.GetType(); t != stop; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Unlike Unity's serializer, any field type is taken. A public Dictionary is
                    // shared with the original instead of being left to the copy's own
                    // initializer, and an instance of a plain serializable class is shared rather
                    // than copied.
                    bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), true);
                    if (!f.IsInitOnly && (serialized || !script))
                    {
                        f.SetValue(copy, Remap(f.GetValue(source), map));
                    }
                }
            }
            if (script)
            {
                ((Behaviour)copy).isEnabled = ((Behaviour)source).isEnabled;
            }
            else
            {
                copy.AfterClone();
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null) && map.ContainsKey(o))
            {
                return map[o];
            }
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Remap(array.GetValue(i), map), i);
                }
                return array;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            return value;
        }
    }
}
