// Stand-in for the YiJie (易接) channel SDK behind the native bridge that src/YiSDK.cs calls: the tiny native
// library libgangaOnlineUnityHelper.so (Sdk/native, built by Stubs.csproj) forwards each bridge call here, and
// this class does what the SDK would, answering through Unity's message path: UnitySendMessage(object,
// method, text) is GameObject.Find(object).SendMessage(method, text), delivered on the next frame by the hidden
// object "[ChannelSdk]". Login answers the login listener with a stand-in channel user made from the device
// id (the same device always gets the same user), logout answers it with result 0, exit answers its listener
// as if the player confirmed, and every payment answers its listener with the failure result 1: nothing is
// ever paid. isMusicEnabled answers 1; setData, setRoleData, extend and onCreate_listener do nothing. Every
// bridge call is recorded (Calls).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace StandIn.Sdk
{
	public static class ChannelSdk
	{
		const string Library = "gangaOnlineUnityHelper";

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate int NativeHandler(IntPtr name, int argc, IntPtr argv);

		[DllImport(Library)]
		static extern void standin_set_handler(NativeHandler handler);

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly List<string[]> s_Calls = new List<string[]>();
		static NativeHandler s_Handler;
		static ChannelSdkRunner s_Runner;

		/// <summary>Every bridge call: its name, then its arguments as text (the context pointer first).</summary>
		public static IReadOnlyList<string[]> Calls { get { return s_Calls; } }

		/// <summary>The object and method that setLoginListener named.</summary>
		public static string LoginListenerObject { get; private set; }
		public static string LoginListenerMethod { get; private set; }

#pragma warning disable CA2255 // the handler must be in place before the game's first bridge call, which bypasses managed code
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Register()
		{
			s_Handler = Handle;
			try
			{
				standin_set_handler(s_Handler);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is BadImageFormatException)
			{
				Console.Error.WriteLine("Channel SDK stand-in: lib" + Library + ".so is not loaded (" + e.Message + "); the bridge calls of YiSDK will fail.");
			}
		}

		static int Handle(IntPtr namePtr, int argc, IntPtr argv)
		{
			try
			{
				string name = Marshal.PtrToStringUTF8(namePtr);
				string[] args = new string[argc];
				for (int i = 0; i < argc; i++) args[i] = Marshal.PtrToStringUTF8(Marshal.ReadIntPtr(argv, i * IntPtr.Size));
				string[] call = new string[argc + 1];
				call[0] = name;
				Array.Copy(args, 0, call, 1, argc);
				s_Calls.Add(call);
				return Dispatch(name, args);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return 0;
			}
		}

		// args[0] is the context pointer (the Android activity), unused here.
		static int Dispatch(string name, string[] a)
		{
			switch (name)
			{
				case "isMusicEnabled":
					return 1;
				case "setLoginListener":
					LoginListenerObject = a[1];
					LoginListenerMethod = a[2];
					return 0;
				case "login":
					AnswerLogin(new JsonObject { ["result"] = "1", ["customParams"] = a[1] ?? "", ["userinfo"] = StandInUser() });
					return 0;
				case "logout":
					AnswerLogin(new JsonObject { ["result"] = "0", ["customParams"] = a[1] ?? "" });
					return 0;
				case "exit":
					UnitySendMessage(a[1], a[2], new JsonObject { ["result"] = "0", ["data"] = "true" });
					return 0;
				case "charge":
				case "pay":
					PayFailed(a[1], a[7]);
					return 0;
				case "payExtend":
					PayFailed(a[1], a[9]);
					return 0;
				case "setRoleData":
				case "setData":
				case "onCreate_listener":
				case "extend":
					return 0;
				default:
					Debug.LogWarning("Channel SDK stand-in: unknown bridge call " + name);
					return 0;
			}
		}

		static void AnswerLogin(JsonObject answer)
		{
			if (string.IsNullOrEmpty(LoginListenerObject) || string.IsNullOrEmpty(LoginListenerMethod))
			{
				Debug.LogWarning("Channel SDK stand-in: no login listener is set; the answer is dropped.");
				return;
			}
			UnitySendMessage(LoginListenerObject, LoginListenerMethod, answer);
		}

		/// <summary>The stand-in payment service pays nothing: every order fails.</summary>
		static void PayFailed(string gameObject, string listener)
		{
			UnitySendMessage(gameObject, listener, new JsonObject { ["result"] = "1", ["data"] = "no payment service in this build" });
		}

		/// <summary>The channel user of this device, derived from its id so it is the same each time.</summary>
		static JsonObject StandInUser()
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("channel-user:" + SystemInfo.deviceUniqueIdentifier));
			string hex = Convert.ToHexString(hash).ToLowerInvariant();
			long id = (long)(BitConverter.ToUInt64(hash, 0) & 0x7fffffffffffL);
			return new JsonObject
			{
				["id"] = id.ToString(),
				["channelid"] = "standin",
				["channeluserid"] = "su" + hex.Substring(0, 16),
				["username"] = "player" + hex.Substring(16, 6),
				["token"] = hex.Substring(32, 32),
				["productcode"] = "standin-product",
			};
		}

		static void UnitySendMessage(string gameObject, string method, JsonObject message)
		{
			if (string.IsNullOrEmpty(gameObject) || string.IsNullOrEmpty(method)) return;
			if (s_Runner == null || s_Runner.gameObject == null)
			{
				GameObject go = new GameObject("[ChannelSdk]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<ChannelSdkRunner>();
			}
			s_Runner.m_Queue.Add(new ChannelSdkRunner.Message { Frame = Time.frameCount, Target = gameObject, Method = method, Text = message.ToJsonString(s_Json) });
		}
	}

	/// <summary>Delivers the SDK's answers, each on the frame after it was made.</summary>
	sealed class ChannelSdkRunner : MonoBehaviour
	{
		internal struct Message
		{
			public int Frame;
			public string Target;
			public string Method;
			public string Text;
		}

		internal readonly List<Message> m_Queue = new List<Message>();

		void Update()
		{
			List<Message> due = m_Queue.FindAll(m => m.Frame < Time.frameCount);
			m_Queue.RemoveAll(m => m.Frame < Time.frameCount);
			foreach (Message m in due)
			{
				GameObject target = GameObject.Find(m.Target);
				if (target == null) Debug.LogWarning("UnitySendMessage: object " + m.Target + " not found");
				else target.SendMessage(m.Method, m.Text, SendMessageOptions.RequireReceiver);
			}
		}
	}
}
