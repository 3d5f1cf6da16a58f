// Stand-in for the AgilentN67xx IVI-COM driver's interop assemblies (Ivi.Driver.Interop, Agilent.AgilentN67xx.Interop)
// and the N67xx instrument: the instrument's file system is the folder named by the environment variable N67XX_STORAGE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ivi.Driver.Interop;

namespace Ivi.Driver.Interop
{
	public class Identity
	{
		public string Identifier = "AgilentN67xx", Revision = "stand-in", Vendor = "stand-in";
		public string InstrumentModel, InstrumentFirmwareRevision, InstrumentManufacturer;
	}

	public class Utility
	{
		internal Queue<(int, string)> Errors = new Queue<(int, string)>();

		public void ErrorQuery(ref int code, ref string message)
		{
			(code, message) = Errors.Count > 0 ? Errors.Dequeue() : (0, "No error");
		}
	}
}

namespace Agilent.AgilentN67xx.Interop
{
	public interface AgilentN67xx
	{
		Identity Identity { get; }
		Files Files { get; }
		Utility Utility { get; }
		bool Initialized { get; }
		void Initialize(string resourceName, bool idQuery, bool reset, string optionString);
		void Close();
	}

	public class AgilentN67xxClass : AgilentN67xx
	{
		public Identity Identity { get; } = new Identity();
		public Utility Utility { get; } = new Utility();
		public Files Files { get; private set; }
		public bool Initialized => Files != null;

		/// <summary>
		/// Unlike the IVI driver, which connects at resourceName and can query identity and reset,
		/// this stub ignores idQuery and reset and takes the model from the option string's Model=
		/// entry.
		/// </summary>
		public void Initialize(string resourceName, bool idQuery, bool reset, string optionString)
		{
			string folder = Environment.GetEnvironmentVariable("N67XX_STORAGE");
			if (!Directory.Exists(folder))
				throw new Exception("No instrument answers at " + resourceName);
			Identity.InstrumentModel = Regex.Match(optionString, @"Model=(\w+)").Groups[1].Value;
			Identity.InstrumentFirmwareRevision = "stand-in";
			Identity.InstrumentManufacturer = "Agilent Technologies";
			Files = new Files { folder = folder, utility = Utility };
		}

		public void Close()
		{
			Files = null;
		}
	}

	public class Files
	{
		internal string folder;
		internal Utility utility;
		byte[] file;
		int position;

		public int GetSize(string fileName)
		{
			return (int)new FileInfo(Find(fileName)).Length;
		}

		public int ReadFirst(string fileName, ref byte[] data, int chunkSize)
		{
			file = File.ReadAllBytes(Find(fileName));
			position = 0;
			return ReadNext(ref data, chunkSize);
		}

		public int ReadNext(ref byte[] data, int chunkSize)
		{
			data = file.Skip(position).Take(chunkSize).ToArray();
			position += data.Length;
			return data.Length;
		}

		string Find(string fileName)
		{
			string path = Path.Combine(folder, fileName);
			if (!File.Exists(path))
			{
				utility.Errors.Enqueue((-256, "File name not found"));
				throw new Exception("The instrument has no file " + fileName);
			}
			return path;
		}
	}
}
