using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the player as a fresh install, or as a restart that keeps the prefs.</summary>
internal static class Launch
{
	internal static void Fresh(string scene = "Top Level Menu")
	{
		PlayerPrefs.Reset(null);
		Restart(scene);
	}

	/// <summary>A new process: the game's statics start over (their initializers run again), the prefs stay. It
	/// returns once the first scene has settled (the menu's buttons slide in from below the screen).</summary>
	internal static void Restart(string scene = "Top Level Menu")
	{
		Type[] types = Array.FindAll(typeof(GameManager).Assembly.GetTypes(), t => !t.ContainsGenericParameters && !t.Name.Contains('<'));
		foreach (Type t in types)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		foreach (Type t in types)
		{
			if (t.TypeInitializer == null) continue;
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
		Host.Boot(scene, 7);
		Run("wait 1");
	}

	/// <summary>Runs the player's commands and returns what the game logs (a script's exception among it).</summary>
	internal static string Logged(params string[] commands)
	{
		System.IO.TextWriter stderr = Console.Error;
		System.IO.StringWriter logged = new System.IO.StringWriter();
		Console.SetError(logged);
		Run(commands);
		Console.SetError(stderr);
		return logged.ToString();
	}

	/// <summary>Runs the player's commands and returns what they print.</summary>
	internal static string Run(params string[] commands)
	{
		StringBuilder said = new StringBuilder();
		foreach (string command in commands) said.Append(Host.Run(command));
		return said.ToString();
	}
}
