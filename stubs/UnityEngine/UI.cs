// Stand-in for Unity's UI (UnityEngine.UI), its scene loading (UnityEngine.SceneManagement) and its ad service (UnityEngine.Advertisements).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>Keeps value within [minValue, maxValue], as Unity's slider does.</summary>
    public class Slider : Behaviour
    {
        float min, max = 1, current;
        public bool interactable = true;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = value < min ? min : value > max ? max : value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Registers the host's builder of a scene, which LoadScene calls.</summary>
        public static void AddScene(string sceneName, Action build) => builders[sceneName] = build;

        /// <summary>At the end of this frame, destroys every object and builds the named scene again.</summary>
        public static void LoadScene(string sceneName) => Simulation.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>The ad service: an ad is always ready, and showing one logs it and counts it.</summary>
    public static class Advertisement
    {
        public static int shownCount { get; private set; }
        public static bool IsReady() => true;

        public static void Show()
        {
            shownCount++;
            Debug.Log("An ad was shown.");
        }
    }
}
