// A plain stand-in for the Unity engine, its UI package and TextMesh Pro, which can't run here: only
// the members that the scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class SerializeField : Attribute {}
    public class HideInInspector : Attribute {}
    public class Sprite {}
    public struct Quaternion {}

    public struct Vector3 { public float x, y, z; }

    public static class Debug
    {
        public static void Log(object message)=>Console.Error.WriteLine(message);
    }

    public static class Time
    {
        /// <summary>
        /// In this stub these are settable fields, and only Scene.Frame advances unscaledTime; in
        /// Unity, unscaledTime is read-only and driven by the engine.
        /// </summary>
        public static float fixedDeltaTime=0.02f, unscaledTime, timeScale=1;
    }

    public static class Random
    {
        public static int Range(int min,int max)=>System.Random.Shared.Next(min,max);
    }

    public static class Application
    {
        /// <summary>
        /// This stub lets the field be assigned, so tests can point it at a temporary folder,
        /// whereas Unity's property is read-only.
        /// </summary>
        public static string persistentDataPath=Directory.GetCurrentDirectory();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options=new JsonSerializerOptions{IncludeFields=true};
        public static string ToJson(object obj)=>JsonSerializer.Serialize(obj,obj.GetType(),options);
        public static T FromJson<T>(string json)=>JsonSerializer.Deserialize<T>(json,options);
    }

    public class Object
    {
        public static GameObject Instantiate(GameObject original,Transform parent)=>original.Copy(parent,true);

        public static GameObject Instantiate(GameObject original,Vector3 position,Quaternion rotation)
        {
            GameObject copy=original.Copy(null,true);
            copy.transform.position=position;
            copy.transform.rotation=rotation;
            return copy;
        }

        /// <summary>
        /// The object leaves the list at once, while Unity defers destruction to the end of the
        /// frame.
        /// </summary>
        public static void Destroy(GameObject obj)=>GameObject.all.Remove(obj);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T:Object=>
            GameObject.all.Where(o=>includeInactive || o.activeSelf).SelectMany(o=>o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public static readonly List<GameObject> all=new List<GameObject>();
        internal readonly List<Component> components=new List<Component>();
        public string name, tag;
        public bool activeSelf { get; private set; }=true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name=name;
            transform=AddComponent<Transform>();
            all.Add(this);
        }

        public T AddComponent<T>() where T:Component,new()
        {
            T component=new T{gameObject=this};
            components.Add(component);
            if(activeSelf)
            {
                // Only this object's own flag is checked, whereas Unity wakes a component when its
                // object is active in the hierarchy.
                component.Wake();
            }
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf=value;
            if(value)
            {
                components.ToList().ForEach(c=>c.Wake());
            }
        }

        public T GetComponent<T>()=>components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()=>
            transform.Cast<Transform>().Select(child=>child.gameObject.GetComponentInChildren<T>()).Prepend(GetComponent<T>()).FirstOrDefault(c=>c!=null);

        public void SendMessage(string methodName)
        {
            if(activeSelf)
            {
                // A method that no component has is skipped silently, whereas Unity logs an error
                // for a message with no receiver.
                components.ToList().ForEach(c=>c.Call(methodName));
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)=>all.Where(o=>o.activeSelf && o.tag==tag).ToArray();

        internal GameObject Copy(Transform parent,bool active)
        {
            GameObject copy=new GameObject(name){tag=tag,activeSelf=false};
            copy.transform.SetParent(parent);
            copy.components.AddRange(components.Skip(1).Select(c=>c.Clone(copy)));
            foreach(Transform child in transform)
            {
                child.gameObject.Copy(copy.transform,child.gameObject.activeSelf);
            }
            copy.SetActive(active);
            return copy;
        }
    }

    public class Component : Object
    {
        bool awake;
        public GameObject gameObject { get; internal set; }
        public Transform transform=>gameObject.transform;

        internal void Wake()
        {
            if(!awake)
            {
                awake=true;
                Call("Awake");
            }
        }

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic)?.Invoke(this,null);
        }

        internal Component Clone(GameObject owner)
        {
            Component copy=(Component)MemberwiseClone();
            copy.gameObject=owner;
            copy.awake=false;
            if(copy is UI.Button button)
            {
                button.onClick=new UI.Button.ButtonClickedEvent();
            }
            return copy;
        }
    }

    public class MonoBehaviour : Component {}

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children=new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;

        // Only ever called on a new object, which has no parent to leave.
        public void SetParent(Transform parent)=>parent?.children.Add(this);

        public IEnumerator GetEnumerator()=>children.GetEnumerator();
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick=new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;
            public void AddListener(Action call)=>listeners+=call;
            public void Invoke()=>listeners?.Invoke();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}
