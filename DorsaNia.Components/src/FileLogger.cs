/*
 * Writes log entries as text appended to a file whose name comes from a format applied to the
 * current time. Initialize reads the file name format and the two line formats from the
 * initialization attributes, falling back to defaults. WriteInternal then formats each entry and
 * appends it, together with any attached bytes.
 */
namespace DorsaNia.Components
{
using System;
using System.Threading;
using System.IO;
using DorsaNia.API;

internal class FileLogger : BaseLogger
{
	#region Public methods
	public override void Initialize(LoggerContext ctx)
	{
		base.Initialize(ctx);
        this.filenameFormat = context.Initialization.GetAttribute("filenameFormat");
        if(this.filenameFormat == null)
        {
			// Without a filenameFormat, a newly created temporary file name is used as the format,
			// so entries go to that one file.
			this.filenameFormat = System.IO.Path.GetTempFileName();
		}
        this.lineFormat = context.Initialization.GetAttribute("lineFormat");
        if(this.lineFormat == null)
        {
			this.lineFormat = "{0:dd/MM/yyyy HH:mm:ss} [{1}] : [Level={2}] [MessageId={3:d}] [Category={4:d}] : {5}\n";
        }
        else
        {
			// A configured format can contain a literal \n, which is turned into the platform line
			// break here; the default formats keep a plain \n.
			this.lineFormat = lineFormat.Replace("\\n", Environment.NewLine);
		}
        this.lineFormatException = context.Initialization.GetAttribute("lineFormatException");
        if(this.lineFormatException == null)
        {
			this.lineFormatException = "{0:dd/MM/yyyy HH:mm:ss} [{1}] : [Level={2}] [MessageId={3:d}] [Category={4:d}] : {5}\nError : {6}\n";
		}
        else
        {
			this.lineFormatException = lineFormatException.Replace("\\n", Environment.NewLine);
		}
	}
	protected override void WriteInternal(LoggerLevel level, string Message, int MessageId, int Category, byte[] data, Exception ex)
	{
		// The current time is argument {0} of the file name format, so a format such as
		// log_{0:yyyyMMdd}.txt starts a new file each day.
		string filename = string.Format(filenameFormat, System.DateTime.Now);
		string s;
		if(ex == null)
		{
			s = string.Format(lineFormat
							, System.DateTime.Now
							, Thread.CurrentThread.ManagedThreadId
							, level.ToString()
							, MessageId
							, Category
							, Message);
		}
		else
		{
			s = string.Format(lineFormatException
							, System.DateTime.Now
							, Thread.CurrentThread.ManagedThreadId
							, level.ToString()
							, MessageId
							, Category
							, Message
							, base.DumpRecursiveException(ex));
		}
		// A failed append is caught and ignored, so a write error does not reach the caller.
		try
		{
			File.AppendAllText(filename, s);
		}
		catch
		{
		}
		if(data != null)
		{
			try
			{
				File.AppendAllText(filename, "data :\n");
			}
			catch
			{
			}
			try
			{
				File.AppendAllText(filename, base.DumpArrayByte(data));
			}
			catch
			{
			}
		}
	}
	#endregion

	private string filenameFormat;
    private string lineFormat;
    private string lineFormatException;
}
}
