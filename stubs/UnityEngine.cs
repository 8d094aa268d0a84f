// Plain stand-in for the Unity engine, so that src/ compiles and runs without it. Engine.Step is
// the engine's frame step; JsonUtility fills serialized fields as a saved asset does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Playables;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// This stub removes a component at once and ignores a GameObject, unlike Unity, which
        /// destroys either, but only after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component) component.gameObject.components.Remove(component);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();

        public GameObject() => all.Add(this);

        /// <summary>
        /// Unlike Unity, adding a component here runs no Awake or OnEnable; Engine.Step calls only
        /// Start and Update.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class SerializeField : Attribute { }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> layerWeights = new();
        readonly Dictionary<string, float> floats = new();
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => layerWeights.GetValueOrDefault(layerIndex);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        public Material material { get; } = new();
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                var field = objectToOverwrite.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType));
            }
        }
    }

    public static class Engine
    {
        // Each live MonoBehaviour gets Start once, then Update; then each playing director advances.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var components = GameObject.all.SelectMany(go => go.components);
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                // Skips a behaviour that an earlier Update in this step destroyed, because this
                // stub's Destroy removes it at once.
                if (!behaviour.gameObject.components.Contains(behaviour)) continue;
                if (!behaviour.started) Call(behaviour, "Start");
                behaviour.started = true;
                Call(behaviour, "Update");
            }
            foreach (var director in components.OfType<PlayableDirector>().ToList())
                director.Advance(deltaTime);
        }

        static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }
}
