// Stand-in for Unity's services and devices: Application, SystemInfo, Screen, Input, Time, Debug, WWW, TouchScreenKeyboard, Gizmos, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
		[Obsolete("FlashPlayer export is no longer supported in Unity 5.0+.")] FlashPlayer = 15,
		LinuxEditor = 16,
		[Obsolete("Use WSAPlayerARM instead")] WP8Player = 21,
	}

	public static class Application
	{
		static string persistent;
		/// <summary>Settable by the host; default: LinuxPlayer (a desktop).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>Settable by the host; default: a folder under the temp dir. Created when read, as Unity does.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null) persistent = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value; }
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static bool isEditor => false;
		/// <summary>
		/// Both stay false whatever platform is set to; in Unity isMobilePlatform is true on
		/// Android and IPhonePlayer.
		/// </summary>
		public static bool isMobilePlatform => false;
		/// <summary>
		/// Only prints the address; Unity opens it in the browser or in the app that handles it.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name) { EngineHost.onLoadLevel?.Invoke(name); }
		/// <summary>
		/// Only prints; Unity closes the player.
		/// </summary>
		public static void Quit() { Console.Out.WriteLine("Application.Quit"); }
	}

	public static class SystemInfo
	{
		/// <summary>Settable by the host; default: this machine's OS description.</summary>
		public static string operatingSystem { get; set; } = RuntimeInformation.OSDescription;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1136;
		public static int height { get; set; } = 640;
	}

	public static class Time
	{
		static double t, ut, rt;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)t;
		public static float unscaledTime => (float)ut;
		/// <summary>
		/// Advances only by the dt the host passes to Advance, not by the wall clock that Unity
		/// reads.
		/// </summary>
		public static float realtimeSinceStartup => (float)rt;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			t += deltaTime;
			ut += dt;
			rt += dt;
			frameCount++;
		}
		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = 0f; t = ut = rt = 0;
			timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine(message); }
		/// <summary>
		/// Warnings and errors go to standard output exactly like Log, with nothing marking their
		/// level, unlike Unity's log.
		/// </summary>
		public static void LogError(object message) { Console.Out.WriteLine(message); }
		public static void LogException(Exception e) { EngineHost.Report(e); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304, Mouse0 = 323, Mouse1 = 324,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), downs = new HashSet<KeyCode>(), ups = new HashSet<KeyCode>();
		/// <summary>Host: press or release a key; GetKeyDown/GetKeyUp report it during the next frame.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) { if (held.Add(key)) downs.Add(key); }
			else if (held.Remove(key)) ups.Add(key);
		}
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => downs.Contains(key);
		public static bool GetKeyUp(KeyCode key) => ups.Contains(key);
		public static Vector3 mousePosition { get; set; }
		static Touch[] current = new Touch[0];
		/// <summary>Host: the touches on the screen, until it sets others.</summary>
		public static void SetTouches(params Touch[] touches) { current = touches; }
		public static Touch[] touches => (Touch[])current.Clone();
		public static int touchCount => current.Length;
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= current.Length) throw new ArgumentException("Index out of bounds.");
			return current[index];
		}
		/// <summary>
		/// Always zero, whereas Unity reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration => Vector3.zero;
		public static bool multiTouchEnabled { get; set; } = true;
		internal static void EndFrame() { downs.Clear(); ups.Clear(); }
		internal static void Reset() { held.Clear(); downs.Clear(); ups.Clear(); mousePosition = Vector3.zero; multiTouchEnabled = true; current = new Touch[0]; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	/// <summary>HTTP GET (System.Net.Http) or a local file read, in the background.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		public string url { get; private set; }
		public string text { get; private set; } = "";
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public bool isDone => task.IsCompleted;

		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					{
						using (HttpResponseMessage r = await http.GetAsync(url))
						{
							bytes = await r.Content.ReadAsByteArrayAsync();
							if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
						}
					}
					else bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
					text = System.Text.Encoding.UTF8.GetString(bytes);
				}
				catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
			});
		}
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
		public void Dispose() { }
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard last;
		public string text { get; set; }
		[Obsolete("Property done is deprecated, use status instead")]
		public bool done => isDone;
		bool isDone;
		public bool active { get; set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			last = new TouchScreenKeyboard { text = text, active = true };
			return last;
		}
		/// <summary>Host: types the text into the keyboard opened last and closes it (done).</summary>
		public static void Enter(string text)
		{
			if (last == null) return;
			last.text = text; last.isDone = true; last.active = false;
		}
		internal static void Reset() { last = null; }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
