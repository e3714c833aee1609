// Stand-in for Civil 3D, the host: loads the subassembly's DLL from beside this program,
// finds its class by name and makes the calls named on the command line, or all four.
using System;
using System.IO;
using System.Reflection;

class Program
{
    static void Main(string[] args)
    {
        // The DLL is looked up beside this program, not in the working directory.
        string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        Assembly subassembly = Assembly.LoadFrom(Path.Combine(directory, "RStO12_Tafel_1_Zeile_2_2_V2020_1.dll"));
        // Passing true makes a wrong class name throw instead of returning null.
        Type type = subassembly.GetType("Subassembly.RStO12_Tafel_1_Zeile_2_2_V2020_1", true);
        object instance = Activator.CreateInstance(type);
        if (args.Length == 0)
            args = new[] { "GetInputParameters", "GetOutputParameters", "GetLogicalNames", "Draw" };
        foreach (string call in args)
            type.GetMethod(call).Invoke(instance, null);
    }
}
