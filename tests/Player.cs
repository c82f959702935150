using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

// Plays the start as a player would (its commands on standard input), for the tests of every job.
public static class Player
{
	public const string Download = "wait 8\ntap okButton\nwait 8\n";
	/// <summary>
	/// Creates a new player named Angler. Tests without a social user use it.
	/// </summary>
	public const string JoinAsGuest = Download + "tap GuestBtn\nwait 1\ntype NickInput Angler\nwait 10\nshow\n";

	public static string NewDataDir()
	{
		// A fresh folder per run, so tests never share state. "N" gives 32 hex digits with no
		// hyphens.
		string dir = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// Marks the battle's part tutorials seen on this device (PlayerPrefs.json in the data folder).
	public static void SeePartTutorials(string dir)
	{
		string prefsPath = Path.Combine(dir, "PlayerPrefs.json");
		JObject prefs = File.Exists(prefsPath) ? JObject.Parse(File.ReadAllText(prefsPath)) : new JObject();
		// Sets tutorial_0 through tutorial_6 and keeps any other keys already in the file.
		for (int i = 0; i < 7; i++) prefs["tutorial_" + i] = 1;
		File.WriteAllText(prefsPath, prefs.ToString());
	}

	// Runs the start with the commands; returns what it printed, and fails on an exception in its log.
	public static string Play(string dataDir, string commands, string googleUser = null, string language = null)
	{
		// Runs Start.dll from the test's output folder. The path is quoted so spaces survive.
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataDir;
		// Drops any inherited value, so a null googleUser means no signed-in player.
		psi.Environment.Remove("UNITY_SOCIAL_USER");
		if (googleUser != null) psi.Environment["UNITY_SOCIAL_USER"] = googleUser;
		// English by default, since the asserts compare English label text.
		psi.Environment["UNITY_LANGUAGE"] = language ?? "English";
		using (Process p = Process.Start(psi))
		{
			// Both pipes are drained before input is written, so a full pipe cannot block the
			// child while the test waits.
			var errors = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands);
			// Closing input marks the end of the commands.
			p.StandardInput.Close();
			bool stopped = p.WaitForExit(180000);
			// After 3 minutes, the whole process tree is killed before the failing assert.
			if (!stopped) { p.Kill(true); p.WaitForExit(); }
			Assert.True(stopped, "the start did not stop");
			Assert.DoesNotContain("Exception", errors.Result);
			return output.Result;
		}
	}

	// The label's text in the last screen that shows it.
	public static string Label(string output, string path)
	{
		// Labels print as: path "text". A shorter path also matches as the tail of a longer one.
		MatchCollection m = Regex.Matches(output, Regex.Escape(path) + " \"([^\"]*)\"");
		Assert.True(m.Count > 0, path + " is not on screen");
		return m[m.Count - 1].Groups[1].Value;
	}
}
