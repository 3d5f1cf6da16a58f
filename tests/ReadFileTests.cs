/*
 * Runs the example program's entry point against the stub instrument's storage folder and checks
 * two outcomes: a datalog is copied byte for byte, and the output shows the instrument model and a
 * clear error queue; a missing datalog is reported, the program still finishes, and nothing is
 * written locally.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class ReadFileTests
{
	// Runs the program's Main with N67XX_STORAGE at a new folder holding datalog, if any, and a new current folder.
	static string RunMain(byte[] datalog)
	{
		string storage = Directory.CreateTempSubdirectory().FullName;
		if (datalog != null)
			File.WriteAllBytes(Path.Combine(storage, "default.dlog"), datalog);
		Environment.SetEnvironmentVariable("N67XX_STORAGE", storage);
		// A fresh current folder makes the relative path default.dlog in the assertions point at
		// this run's copy only.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// One empty line answers the program's Press Enter to Exit prompt so Main returns.
		Console.SetIn(new StringReader("\n"));
		Assembly.Load("N67xxReadFileExample").EntryPoint.Invoke(null, new object[] { new string[0] });
		return output.ToString();
	}

	[Fact]
	public void CopiesTheDatalog()
	{
		byte[] datalog = new byte[2500];
		new Random(1).NextBytes(datalog);
		string output = RunMain(datalog);
		Assert.Equal(datalog, File.ReadAllBytes("default.dlog"));
		Assert.Contains("InstrumentModel: N6700A", output);
		Assert.Contains("ErrorQuery: 0, No error", output);
	}

	[Fact]
	public void ReportsAFileTheInstrumentLacks()
	{
		string output = RunMain(null);
		Assert.Contains("The instrument has no file default.dlog", output);
		Assert.EndsWith("Done - Press Enter to Exit" + Environment.NewLine, output);
		Assert.False(File.Exists("default.dlog"));
	}
}
