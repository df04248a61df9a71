// Stand-in for the Unity engine's device side (SystemInfo, Screen, Input, KeyCode, Handheld; UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string s_Id;

		// A fixed id per machine: a hash of /etc/machine-id (or of the machine name).
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_Id == null)
				{
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
					s_Id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(seed))).Substring(0, 32).ToLowerInvariant();
				}
				return s_Id;
			}
		}

		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string deviceModel { get { return "Stand-in Android device"; } }
	}

	// The game's layout size (1136 x 640).
	public static class Screen
	{
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
	}

	// Only the values src uses, with Unity's numbers.
	public enum KeyCode
	{
		Space = 32,
		F4 = 285
	}

	// Nothing is pressed unless the host or a test says so. The sets and the mouse position are not
	// Unity API: the host or a test fills them for one frame (Down/Up) or while held, and clears them.
	public static class Input
	{
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static readonly HashSet<int> buttonsDown = new HashSet<int>();
		public static readonly HashSet<int> buttonsHeld = new HashSet<int>();
		public static readonly HashSet<int> buttonsUp = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
	}

	public static class Handheld
	{
		// No device: nothing vibrates.
		public static void Vibrate()
		{
		}
	}
}
