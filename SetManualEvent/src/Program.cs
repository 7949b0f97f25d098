/*
 * Reads one identifier from the command line and passes it to ManualGenerator.SetManualEvent,
 * printing a usage line or an error message instead of throwing.
 */
using DorsaNia.Components;
using System;

namespace SetManualEvent
{
    class Program
    {
        static void Main(string[] args)
        {
            // Zero or several arguments print the syntax and return without calling the generator.
            if (args.Length != 1)
            {
                Console.WriteLine("Syntax : SetManualGenerator <ManualGenerator identifier>");
                return;
            }
            try
            {
                ManualGenerator.SetManualEvent(args[0]);
            }
            catch (System.Threading.WaitHandleCannotBeOpenedException)
            {
                // A wait handle that can't be opened is reported as unreachable; this catch must
                // stay before the general one.
                Console.WriteLine("Unable to contact manual generator with '" + args[0] + "' identifier !");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error calling manual generator with '" + args[0] + "' identifier !\n"+ex.ToString());
            }
        }
    }
}
