using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the player on input commands, as a user does, in a new working folder that holds a copy of tests/data.
public static class Be
{
	/// <summary>
	/// Copies tests/data into a new temp folder and makes it current. Tests run one at a time
	/// because the current folder and Console.Out are shared by the whole process.
	/// </summary>
	public static string Run(params string[] commands)
	{
		string data = Path.Combine(AppContext.BaseDirectory, "data"), folder = Directory.CreateTempSubdirectory("be").FullName;
		foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories)) {
			string copy = Path.Combine(folder, Path.GetRelativePath(data, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		// The folder stays current after Run returns, so a test can read what the run wrote, such
		// as save.bed, by relative name.
		Directory.SetCurrentDirectory(folder);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			// One command per line. Console output is restored even when the player throws.
			Program.Run(new StringReader(string.Join("\n", commands)));
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// What follows START on each line of the output that begins with it.
	public static string[] Lines(string output, string start) =>
		output.Split('\n').Where(l => l.StartsWith(start)).Select(l => l.Substring(start.Length).TrimEnd('\r')).ToArray();

	// The blocks on the screen after the commands: position and colour.
	public static string[] Voxels(params string[] commands) => Lines(Run(commands.Append("screen").ToArray()), "object Voxel(Clone) ");
}
