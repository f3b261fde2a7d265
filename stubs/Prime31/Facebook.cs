// Stand-in for Prime31's Facebook plug-in, a sign-in service not rebuilt here: login never signs
// in (it answers with a P31Error) and nothing is sent anywhere. Tests may open a session with
// FacebookCombo.openSessionForTest and read the dialogs shown in FacebookCombo.dialogsShown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public class P31Error {
		public string message;
		public P31Error(string message) { this.message = message; }
	}

	public class FacebookMeResult {
		public string id, first_name, last_name, gender;
	}

	public static class FacebookManager {
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;

		static FacebookManager() {
			Engine.Resetting += () => { sessionOpenedEvent = null; loginFailedEvent = null; dialogCompletedWithUrlEvent = null; dialogFailedEvent = null; };
		}
		internal static void SessionOpened() { sessionOpenedEvent?.Invoke(); }
		internal static void LoginFailed(P31Error e) { loginFailedEvent?.Invoke(e); }
		internal static void DialogCompleted(string url) { dialogCompletedWithUrlEvent?.Invoke(url); }
		internal static void DialogFailed(P31Error e) { dialogFailedEvent?.Invoke(e); }
	}

	public static class FacebookCombo {
		internal static FacebookMeResult me;
		static bool sessionValid;
		// Host-facing: each dialog shown during a session (name, parameters); nothing is sent.
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> dialogsShown = new List<KeyValuePair<string, Dictionary<string, string>>>();

		static FacebookCombo() { Engine.Resetting += () => { logout(); dialogsShown.Clear(); }; }

		// Host-facing (tests only): opens a session as a sign-in would, with the profile getMe answers.
		public static void openSessionForTest(FacebookMeResult profile) {
			sessionValid = true;
			me = profile;
			FacebookManager.SessionOpened();
		}

		public static bool isSessionValid() { return sessionValid; }
		public static void login() { FacebookManager.LoginFailed(new P31Error("Facebook sign-in is not available here")); }
		public static void logout() { sessionValid = false; me = null; }

		public static void showDialog(string dialogType, Dictionary<string, string> options) {
			if (!sessionValid) { FacebookManager.DialogFailed(new P31Error("no open Facebook session")); return; }
			dialogsShown.Add(new KeyValuePair<string, Dictionary<string, string>>(dialogType, options));
			FacebookManager.DialogCompleted("local://" + dialogType);
		}
	}

	public class Facebook {
		public static readonly Facebook instance = new Facebook();

		public void getMe(Action<string, FacebookMeResult> completionHandler) {
			if (FacebookCombo.isSessionValid()) completionHandler(null, FacebookCombo.me);
			else completionHandler("no open Facebook session", null);
		}
	}

	public static class Utils {
		public static void logObject(object obj) { Debug.Log(obj); }
	}
}
