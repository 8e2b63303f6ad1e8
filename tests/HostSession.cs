using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the host printed after one command: its status line and the stand-ins' requests.</summary>
public class Step
{
	public string status;
	// what a button's call returned, when it returns a value
	public string returned;
	public List<string> requests = new List<string>();

	// a status field's value, without quotes; null when the field is absent
	public string this[string field]
	{
		get
		{
			Match match = Regex.Match(status, "(?:^| )" + field + "=(\"([^\"]*)\"|\\S+)");
			return !match.Success ? null : match.Groups[2].Success ? match.Groups[2].Value : match.Groups[1].Value;
		}
	}

	public float Number(string field) => float.Parse(this[field]);

	public bool Has(string flag) => Regex.IsMatch(status, "(?:^| )" + flag + "(?: |$)");
}

/// <summary>Runs the README's start command, the host program, with a prefs file and commands.</summary>
public static class HostSession
{
	// a new prefs file, holding the save text and the values given (ints or strings)
	public static string Prefs(string save = null, params (string, object)[] values)
	{
		string path = Path.Combine(Path.GetTempPath(), "wheel-" + Guid.NewGuid() + ".json");
		PlayerPrefs.UseFile(path);
		if (save != null)
		{
			PlayerPrefs.SetString(GlobalConstants.GAME_PREF_NAME, save);
		}
		foreach ((string key, object value) in values)
		{
			if (value is int number)
			{
				PlayerPrefs.SetInt(key, number);
			}
			else
			{
				PlayerPrefs.SetString(key, (string)value);
			}
		}
		PlayerPrefs.Save();
		return path;
	}

	// step 0 is the start, step i what command i printed
	public static List<Step> Run(string prefsFile, params string[] commands) => Run(new[] { prefsFile }, commands);

	// the start command's arguments: the prefs file, then optionally the cloud save's file
	public static List<Step> Run(string[] arguments, params string[] commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (string argument in arguments)
		{
			start.ArgumentList.Add(argument);
		}
		using Process host = Process.Start(start);
		foreach (string command in commands)
		{
			host.StandardInput.WriteLine(command);
		}
		host.StandardInput.Close();
		List<Step> steps = new List<Step>();
		string line;
		while ((line = host.StandardOutput.ReadLine()) != null)
		{
			if (line.StartsWith("  > "))
			{
				steps[steps.Count - 1].requests.Add(line.Substring(4));
			}
			else if (line.StartsWith("  = "))
			{
				steps[steps.Count - 1].returned = line.Substring(4);
			}
			else
			{
				steps.Add(new Step { status = line });
			}
		}
		host.WaitForExit();
		return steps;
	}

	public static int PrefsInt(string prefsFile, string key)
	{
		PlayerPrefs.UseFile(prefsFile);
		return PlayerPrefs.GetInt(key);
	}
}
