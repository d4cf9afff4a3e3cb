/*
 * Stand-in for the Unity engine (not the engine itself): the UI components, scene management and
 * the web request that the game's scripts use.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        public float maxValue = 1f;
        float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0f, maxValue); }
    }

    public class GridLayoutGroup : Behaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize;
        public Constraint constraint;
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect) => rect.sizeDelta.y;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // Loads at the end of the current frame.
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}

namespace UnityEngine.Networking
{
    // Real HTTP. Frames here take no real time, so the request is answered before the next frame,
    // where the operation reads as done.
    public class UnityWebRequest
    {
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string url;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        public AsyncOperation SendWebRequest()
        {
            try { downloadHandler.text = client.GetStringAsync(url).GetAwaiter().GetResult(); }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) { error = e.Message; }
            return new AsyncOperation { isDone = true };
        }
    }

    public class DownloadHandler
    {
        public string text;
    }
}
