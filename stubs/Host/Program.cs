// The console start for Tanks on the Silverlight stand-in: it starts App as the plug-in does, then
// reads the user's input from standard input, one command a line, and prints what `show` asks for.
using System;
using Silverlight;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            PluginHost host = new PluginHost(new Tanks.App());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Console.Write(host.Execute(line));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            host.Exit();
        }
    }
}
