/*
 * Prints the driver's identity, opens the instrument at GPIB address 20 through the driver, and
 * prints the instrument's identity. It then reads the instrument file "default.dlog" in 1024-byte
 * chunks into one buffer sized by the driver's reported file size. That buffer is written to a
 * local file of the same name, replacing any existing one. Afterwards it drains the instrument
 * error queue, and in finally it closes the driver only if it was initialized.
 */
using System;
using System.IO;
using Ivi.Driver.Interop;
using Agilent.AgilentN67xx.Interop;

namespace N67xxReadFileExample
{
	class ReadFileProgram
	{
		[STAThread]
		static void Main(string[] args)
		{
			AgilentN67xx driver = null;
			
			try
			{
				driver = new Agilent.AgilentN67xx.Interop.AgilentN67xxClass();
				string identifier;
				string revision;
				string vendor;
				string resourceDescriptor;
				string optionString;

				// These identity values come from the driver itself, so they are read before
				// Initialize opens a session.
				identifier = driver.Identity.Identifier;
				Console.WriteLine("Identifier: {0}",identifier);

				revision = driver.Identity.Revision;
				Console.WriteLine("Revision: {0}",revision);
	
				vendor = driver.Identity.Vendor;
				Console.WriteLine("Vendor: {0}",vendor);
				
				resourceDescriptor = "GPIB0::20::INSTR";
				optionString = "Cache=true, InterchangeCheck=false, QueryInstrStatus=true, RangeCheck=true, RecordCoercions=false, Simulate=false";
				optionString = optionString + "," + "DriverSetup= Model=N6700A, Trace=false";
				// Under the IVI Initialize signature, the two false arguments skip the
				// identification query and the instrument reset.
				driver.Initialize(resourceDescriptor, false, false, optionString);

				//Get Instrument Identity Info
				string instrumentModel;
				string instrumentFirmwareRevision;
				string instrumentManufacturer;

				// Instrument identity properties need an open session, so they follow Initialize.
				instrumentModel = driver.Identity.InstrumentModel;
				Console.WriteLine("InstrumentModel: {0}",instrumentModel);
				
				instrumentFirmwareRevision = driver.Identity.InstrumentFirmwareRevision;
				Console.WriteLine("InstrumentFirmwareRevision: {0}",instrumentFirmwareRevision);

				instrumentManufacturer = driver.Identity.InstrumentManufacturer;
				Console.WriteLine("InstrumentManufacturer: {0}",instrumentManufacturer);


				int chunk_size = 1024; //  chunk to read
				string filename = "default.dlog"; // file to read
				int bytes_copied = 0;
				int bytes_read;	 // number of bytes read from driver
				int file_size = driver.Files.GetSize(filename);
				// bytes_copied indexes into this buffer across both copy loops, so the chunks land
				// back to back.
				byte[] all_data = new byte[file_size]; // total data read
				int total_length = 0;
				byte[] data = new byte[1]; // chunk read

				bytes_read = driver.Files.ReadFirst(filename, ref data, chunk_size);

				for (int i=0; i < bytes_read; i++)
				{
					all_data[bytes_copied] = data[i];
					bytes_copied++;
				}
				total_length = bytes_read;

				// Reading stops at the first short chunk: for 2500 bytes, the reads return 1024,
				// then 1024, then 452. For exactly 2048 bytes, the last ReadNext returns 0, and
				// the bytes_read > 0 check skips it.
				do
				{
					bytes_read = driver.Files.ReadNext(ref data, chunk_size);
					if (bytes_read > 0)
					{
						for (int i=0; i < bytes_read; i++)
						{
							all_data[bytes_copied] = data[i];
							bytes_copied++;
						}
						total_length += bytes_read;
					}
				} while (bytes_read == chunk_size);
				
// Write to file

				BinaryWriter bw;

				bw = new BinaryWriter(File.Open(filename, FileMode.Create));
				bw.Write(all_data);
				bw.Close();

				// The -1 start forces at least one query, and the loop repeats until the
				// instrument reports code 0.
				int errCode = -1;
				string errMessage = null;

				Console.WriteLine("");
				while (errCode != 0)
				{
					driver.Utility.ErrorQuery(ref errCode, ref errMessage);
					Console.WriteLine("ErrorQuery: {0}, {1}", errCode, errMessage);
				}

			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			finally
			{
				// Initialize may have thrown before a session opened, so only an initialized
				// driver is closed.
				if (driver != null)
					if (driver.Initialized)
					{
					// close the driver
						driver.Close();
					}
			}
	

			Console.WriteLine("Done - Press Enter to Exit");
			Console.ReadLine();

		}
	}
	
}
