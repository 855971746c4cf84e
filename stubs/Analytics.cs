// Stand-in for the Flurry analytics plug-in: records and prints the session and each event; nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Analytics {

public enum LogLevel { All }

public interface IAnalytics {
	void SetLogLevel (LogLevel level);
	void StartSession (string iOSApiKey, string androidApiKey);
	void LogEvent (string eventName);
}

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance => instance ??= new GameObject (typeof (T).Name).AddComponent<T> ();
}

public class Flurry : MonoSingleton<Flurry>, IAnalytics {
	public LogLevel? logLevel;
	public string sessionKey;
	public List<string> events = new List<string> ();

	public void SetLogLevel (LogLevel level) {
		logLevel = level;
	}

	public void StartSession (string iOSApiKey, string androidApiKey) {
		sessionKey = androidApiKey;
		Console.WriteLine ("Flurry: session started, log level " + logLevel + ", key " + androidApiKey);
	}

	public void LogEvent (string eventName) {
		events.Add (eventName);
		Console.WriteLine ("Flurry: event " + eventName);
	}
}

}
