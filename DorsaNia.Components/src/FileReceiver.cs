/*
 * Writes one text line per received event to a file whose name is computed from that event. It
 * adds a header when a file is started and a footer when the computed name moves to another file
 * or the receiver terminates. Run either keeps one writer open between events or reopens the file
 * for every event. Both paths work under one lock and compare against lastFilename to detect a
 * change of name.
 */
namespace DorsaNia.Components
{
using System;
using System.IO;
using DorsaNia.API;


internal class FileReceiver : BaseReceiver
{
	#region Public methods
	public override void Initialize(ReceiverContext ctx)
	{
		base.Initialize(ctx);
		// An empty lastFilename makes the first event count as a change of name, and File.Exists
		// on it is false, so no footer is written.
		lastFilename = "";
		file = null;

		headerFormat = context.Initialization.GetAttribute("headerFormat");
		footerFormat = context.Initialization.GetAttribute("footerFormat");
		lineFormat = context.Initialization.GetAttribute("lineFormat");
		filenameFormat = context.Initialization.GetAttribute("filenameFormat");
		if(string.IsNullOrEmpty(filenameFormat))
			throw new ArgumentNullException("filenameFormat", "Parameter 'filenameFormat' is empty for "+context.Name+" receiver");
		headerArguments = context.Initialization.GetAttribute("headerArguments");
		footerArguments = context.Initialization.GetAttribute("footerArguments");
		lineArguments = context.Initialization.GetAttribute("lineArguments");
		filenameArguments = context.Initialization.GetAttribute("filenameArguments");
		string val = context.Initialization.GetAttribute("appendFile");
		// When appendFile is missing or unparsable, existing files are appended to;
		// forceOpenCloseOnEvent defaults to false, which keeps the file open.
		if(!bool.TryParse(val, out appendFile))
			appendFile=true;
		val = context.Initialization.GetAttribute("forceOpenCloseOnEvent");
		if(!bool.TryParse(val, out forceOpenCloseOnEvent))
			forceOpenCloseOnEvent=false;
		context.Logger.Write(LoggerLevel.Information, "FileReceiver " + context.Name + " initialized");
	}
	public override void Run(GeneratorEvent generatorEvent, EventContext eventContext)
	{
		// In this mode no writer survives a call, so a footer for the previous file is written
		// only if that file exists on disk.
		if(forceOpenCloseOnEvent)
		{
			string filename;
			lock(forlock)
			{
				filename = FormatArguments.Format(filenameFormat, filenameArguments, generatorEvent, eventContext, this.context);

				//test if filename has changed
				if(lastFilename != filename && File.Exists(lastFilename))
				{
						TextWriter f = new StreamWriter(lastFilename, true);
						f.WriteLine(FormatArguments.Format(footerFormat, footerArguments, generatorEvent, eventContext, this.context));
						f.Close();
						f.Dispose();
						f = null;
				}
				// With appendFile false, only a change of name truncates the target file, as when
				// the file is kept open.
				bool append = File.Exists(filename) && (appendFile || lastFilename == filename);
				lastFilename = filename;

				//write data to filename, under the lock: events run in parallel may target the same file
				TextWriter file=null;
				// Only a new or truncated file gets the header. Example with appendFile false and
				// events naming a.txt, a.txt, b.txt: the first event truncates a.txt and writes
				// the header, and the second appends. On the third, a.txt gets its footer, and
				// b.txt is truncated and given the header.
				if(append)
					file = new StreamWriter(filename, true);
				else
				{
					file = new StreamWriter(filename, false);
					file.WriteLine(DorsaNia.API.FormatArguments.Format(headerFormat, headerArguments, generatorEvent, eventContext, this.context));
				}
				file.WriteLine(DorsaNia.API.FormatArguments.Format(lineFormat, lineArguments, generatorEvent, eventContext, this.context));
				file.Close();
				file.Dispose();
				file = null;
			}
		}
		else
		{
			// Here the writer in the file field stays open across calls and is closed only on a
			// change of name or in Terminate.
			lock(forlock)
			{
				string filename = FormatArguments.Format(filenameFormat, filenameArguments, generatorEvent, eventContext, this.context);

				//test if filename has changed
				if(lastFilename != filename && file != null)
				{
						file.WriteLine(DorsaNia.API.FormatArguments.Format(footerFormat, footerArguments, generatorEvent, eventContext, this.context));
						file.Close();
						file.Dispose();
						file = null;
				}
				lastFilename = filename;

				//create file and open the appropriate open mode
				if(file == null)
				{
					// An existing file is reopened for appending only when appendFile is true;
					// otherwise it is created or truncated and gets the header.
					if(File.Exists(filename) && appendFile)
					{
						file = new StreamWriter(filename, appendFile);
					}
					else
					{
						file = new StreamWriter(filename, false);
						file.WriteLine(DorsaNia.API.FormatArguments.Format(headerFormat, headerArguments, generatorEvent, eventContext, this.context));
					}
				}

				//write data to filename
				file.WriteLine(DorsaNia.API.FormatArguments.Format(lineFormat, lineArguments, generatorEvent, eventContext, this.context));
			}
		}
	}
	public override void Terminate()
	{
		base.Terminate();
		// No event exists at termination, so the footer is formatted with a null event and a null
		// event context.
		if(forceOpenCloseOnEvent)
		{
			//close the last in use file
			if(File.Exists(lastFilename))
			{
					TextWriter f = new StreamWriter(lastFilename, true);
					f.WriteLine(FormatArguments.Format(footerFormat, footerArguments, null, null, this.context));
					f.Close();
					f.Dispose();
					f = null;
			}
		}
		else
		{
			//close the opened file
			if(file != null)
			{
				file.WriteLine(DorsaNia.API.FormatArguments.Format(footerFormat, footerArguments, null, null, this.context));
				file.Close();
				file.Dispose();
				file = null;
			}
		}
		context.Logger.Write(LoggerLevel.Information, "FileReceiver " + context.Name + " terminated");
	}
	#endregion

	#region private fields
	/// <summary>
	/// Run takes this lock around every use of file and lastFilename.
	/// </summary>
	object forlock = new object();
	private string headerFormat;
    private string footerFormat;
    private string lineFormat;
    private string filenameFormat;
    private string headerArguments;
    private string footerArguments;
    private string lineArguments;
    private string filenameArguments;

    private string lastFilename;
    private TextWriter file;
    private bool appendFile;
    private bool forceOpenCloseOnEvent;
	#endregion
}
}
