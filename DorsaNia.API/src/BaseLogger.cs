/*
 * Provides the shared front half of a logger. Initialize reads a level mask from the
 * configuration. Every public Write overload drops messages whose level shares no bit with that
 * mask. Messages that pass go to the abstract WriteInternal, with zero ids, zero category and null
 * data or exception filling whatever the overload omits. Subclasses supply the actual output and
 * can use the two helpers to render an exception chain or a hex dump of a byte array. Initialize
 * must run before Write: the mask starts at zero, and nothing passes until it is set.
 */
using System;
using System.Text;

namespace DorsaNia.API
{
    public abstract class BaseLogger : ILogger
    {
        #region ILogger Membres

        /// <summary>
        /// Reads the filterLevel attribute case-insensitively as LoggerLevel names or a number, so
        /// "warning, error" yields 24. A missing or unparseable value leaves the mask at All (31),
        /// letting every level through. Overrides should call this base so that both context and
        /// the mask are set.
        /// </summary>
        public virtual void Initialize(LoggerContext ctx)
        {
            context = ctx;
            string filterLevelString = context.Initialization.GetAttribute("filterLevel");
            if (filterLevelString == null)
            {
                filterLevel = LoggerLevel.All;
            }

            try
            {
                filterLevel = (LoggerLevel)Enum.Parse(typeof(LoggerLevel), filterLevelString, true);
            }
            catch
            {
                filterLevel = LoggerLevel.All;
            }
        }

        /// <summary>
        /// A message passes if any of its level bits are in the mask. With a mask of Warning|Error
        /// (24), Error (16) passes and Information (2) is dropped before any formatting work. The
        /// other overloads repeat this same check.
        /// </summary>
        public void Write(LoggerLevel level, string Message)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }

            WriteInternal(level, Message, 0, 0, null, null);
        }

        public void Write(LoggerLevel level, string Message, int MessageId)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }
  
            WriteInternal(level, Message, MessageId, 0, null, null);
        }

        public void Write(LoggerLevel level, string Message, int MessageId, int Category)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }

            WriteInternal(level, Message, MessageId, Category, null, null);

        }

        public void Write(LoggerLevel level, string Message, int MessageId, int Category, byte[] data)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }

            WriteInternal(level, Message, MessageId, Category, data, null);
        }

        public void Write(LoggerLevel level, string Message, Exception ex)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }

            WriteInternal(level, Message, 0, 0, null, ex);
        }

        public void Write(LoggerLevel level, string Message, int MessageId, Exception ex)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }

            WriteInternal(level, Message, MessageId, 0, null, ex);
        }

        public void Write(LoggerLevel level, string Message, int MessageId, int Category, Exception ex)
        {
            if ((level & filterLevel) == 0)
            {
                return;
            }

            WriteInternal(level, Message, MessageId, Category, null, ex);
        }

        #endregion

        /// <summary>
        /// Receives only messages that passed the filter. An absent message id or category arrives
        /// as 0, and absent data or exception as null, so implementations must accept those values.
        /// </summary>
        protected abstract void WriteInternal(LoggerLevel level, string Message, int MessageId, int Category, byte[] data, Exception ex);

        /// <summary>
        /// Walks the InnerException chain recursively, prefixing each level with two newlines and a
        /// label. A null exception yields an empty string, which ends the recursion.
        /// </summary>
        protected string DumpRecursiveException(Exception ex)
        {
            if (ex == null)
            {
                return "";
            }

            return "\n\nException error : " + ex.ToString() + DumpRecursiveException(ex.InnerException);
        }

        /// <summary>
        /// Formats the bytes as a hex dump of 16 bytes per row: a four-digit hex offset, the
        /// two-digit hex values, then the same bytes as characters, with bytes below 32 shown as a
        /// dot. For a 20-byte array, the second row starts at 0x0010 and pads its 12 missing
        /// columns with three spaces each, so the character column lines up.
        /// </summary>
        protected string DumpArrayByte(byte[] array)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < array.Length; i += 16)
            {
                string caracters = "";

                sb.Append("0x" + i.ToString("X4") + " :");
                
                for(int j=0; j<16; j++)
                {
                    if (i + j < array.Length)
                    {
                        sb.Append(" " + array[i + j].ToString("X2"));

                        if (array[i + j] < 32)
                        {
                            caracters += ".";
                        }
                        else
                        {
                            caracters += Convert.ToChar(array[i + j]);
                        }
                    }
                    else
                    {
                        sb.Append("   ");
                    }
                }

                sb.Append(" - ");
                sb.Append(caracters);
                sb.Append("\n");
            }



            return sb.ToString();
        }

        protected LoggerContext context;

        protected LoggerLevel filterLevel;
    }
}
