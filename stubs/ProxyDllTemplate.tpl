// Stand-in for Civil 3D's ProxyDllTemplate.tpl, kept beside the host program.
// Civil 3D's own runs the Subassembly Composer .xaml; this one only reports each call.
using System;

namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    public class %SubassemblyClassName_Proxy%
    {
        public %SubassemblyClassName_Proxy%()
        {
        }

        private static void Report(string call)
        {
            Console.WriteLine(call + ": %SubassemblyClassName_Proxy%, %XamlFileName_Proxy%.xaml, %Version_Proxy%");
        }

        public void GetInputParameters() { Report("GetInputParameters"); }
        public void GetOutputParameters() { Report("GetOutputParameters"); }
        public void GetLogicalNames() { Report("GetLogicalNames"); }
        public void Draw() { Report("Draw"); }
    }
}
