// Stand-in for Unity's services and devices the game calls: Debug, PlayerPrefs (in memory), Random,
// Application, AudioSource/AudioClip and the Android bridge. Devices print one line each on standard
// output instead of playing, opening, sharing or quitting. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value) { values[key] = value; }

        public static void DeleteAll() { values.Clear(); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
    }

    public static class Application
    {
        internal static bool quitting;

        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }

        public static void Quit()
        {
            Console.WriteLine("quit");
            quitting = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// A null clip throws here, while Unity's Play without a clip plays nothing; isPlaying then
        /// stays true for good, where Unity clears it when the sound ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip.name + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
    }

    /// <summary>Records the calls made on a Java object; a void call prints what it was handed.</summary>
    public class AndroidJavaObject
    {
        private readonly string className;
        private string text;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            text = className + "(" + string.Join(", ", args) + ")";
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("android: " + text + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>Builder methods such as Intent.setType hand back the same object.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            // Every typed call hands back this same object, so a T that it is not fails the cast;
            // Unity returns the Java method's result.
            text += "." + methodName + "(" + string.Join(", ", args) + ")";
            return (T)(object)this;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(className + "." + methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            var name = className + "." + fieldName;
            return typeof(T) == typeof(string) ? (T)(object)name : (T)(object)new AndroidJavaObject(name);
        }

        public override string ToString() { return text; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
