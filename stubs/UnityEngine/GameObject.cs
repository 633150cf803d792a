// Stand-in for the Unity engine: GameObject, a named, tagged holder of components in a transform hierarchy; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Kept;
        internal bool m_Prefab;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Any int is kept here, while Unity only allows layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public bool active
        {
            get { return m_Active; }
            set
            {
                if (m_Active == value) return;
                m_Active = value;
                Engine.ActiveChanged(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.Children())
                child.gameObject.SetActiveRecursively(state);
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(c, 0);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (!c.m_Destroyed && t.Name == type) return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type);
            return all.Length > 0 ? all[0] : null;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, found);
            return found.ToArray();
        }

        void CollectInChildren(Type type, List<Component> found)
        {
            if (!m_Active || m_Destroyed) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.Children())
                child.gameObject.CollectInChildren(type, found);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (!m_Active || m_Destroyed) return false;
            bool received = Engine.Send(this, methodName, parameter);
            foreach (Transform child in transform.Children())
                received |= child.gameObject.Broadcast(methodName, parameter);
            return received;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.m_Active && go.m_Tag == tag) found.Add(go);
            return found.ToArray();
        }

        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public Light light { get { return (Light)GetComponent(typeof(Light)); } }
        public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }
    }
}
