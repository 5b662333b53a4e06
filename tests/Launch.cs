using System;
using System.IO;
using System.Linq;
using GlobalInfo;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new launch would, and plays it through the start's commands.
/// </summary>
public abstract class Launch
{
	protected Launch()
	{
		foreach (var field in typeof(MainGameInfo).GetFields()) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		typeof(MainGameInfo).TypeInitializer.Invoke(null, null);
		Time.timeScale = 1;
		AudioListener.volume = 1;
		PlayerPrefs.path = Path.GetTempFileName();
	}

	/// <summary>Runs the start with these commands and returns what it printed.</summary>
	protected static string Play(params string[] commands) => Printed(() => Program.Run(new StringReader(string.Join("\n", commands))));

	/// <summary>Goes on with these commands where the game is.</summary>
	protected static string More(params string[] commands) => Printed(() => Program.Execute(new StringReader(string.Join("\n", commands))));

	static string Printed(Action run)
	{
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

	protected static int Count(string output, string line) => output.Split('\n').Count(l => l.TrimEnd() == line);
}
