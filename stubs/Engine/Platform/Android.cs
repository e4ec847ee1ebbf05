// Stand-in for the engine's Java bridge: the phone's activity records and logs every call, keeps the listener proxy, and its ad layer answers a video or insert screen at once.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		static AndroidJavaObject activity;
		// The one activity that UnityPlayer.currentActivity gives (test-facing); a new one after Host.Unload.
		public static AndroidJavaObject CurrentActivity { get { return activity ?? (activity = new AndroidJavaObject("android.app.Activity")); } }
		internal static void ResetActivity() { activity = null; }

		readonly string className;
		public readonly List<(string method, object[] args)> Calls = new List<(string method, object[] args)>();
		public AndroidJavaProxy Listener { get; private set; }

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { Record(methodName, args); }

		public FieldType GetStatic<FieldType>(string fieldName) {
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType).IsAssignableFrom(typeof(AndroidJavaObject)))
				return (FieldType)(object)CurrentActivity;
			return default(FieldType);
		}

		void Record(string method, object[] args) {
			args = args ?? new object[0];
			Calls.Add((method, args));
			if (method == "setListener" && args.Length == 1 && args[0] is AndroidJavaProxy) Listener = (AndroidJavaProxy)args[0];
			Debug.Log("Android " + className + "." + method + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")");
			if (method == "receiveUnityMessage" && Listener != null && args.Length == 1 && args[0] is string) Answer((string)args[0]);
		}

		// The ad layer shows the ad at once: a video (cmd 6) is answered with cmd 8, an insert screen (cmd 7) with cmd 9, both flag 1.
		void Answer(string message) {
			string cmd;
			if (!JsonConvert.DeserializeObject<Dictionary<string, string>>(message).TryGetValue("cmd", out cmd)) return;
			string answer = cmd == "6" ? "8" : cmd == "7" ? "9" : null;
			if (answer != null) Listener.Invoke("sendToUnity", new object[] { "{\"cmd\":\"" + answer + "\",\"flag\":\"1\"}" });
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy {
		public AndroidJavaProxy(string javaInterface) { }
		// Calls the named method as the phone would; an exception thrown there is logged, as the engine reports it back to the phone.
		public virtual object Invoke(string methodName, object[] args) {
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			try { return m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
	}
}
