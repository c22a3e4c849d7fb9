// Does the host's part for one run: loads its state, creates the plug-in, and prints the state at the end.
using System;
using System.IO;
using Brarovo.Front.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Example
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var state = JsonConvert.DeserializeObject<HostState>(File.ReadAllText(args[0]));
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new InMemoryOperationService(state);

            var plugin = new Brarovo.Front.Api.CloseSessionPlugin.CloseSessionPlugin();
            Console.WriteLine("Plug-in running; press Enter to stop.");
            Console.ReadLine();
            plugin.Dispose();

            Console.WriteLine(JsonConvert.SerializeObject(state, Formatting.Indented, new StringEnumConverter()));
        }
    }
}
