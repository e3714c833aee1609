/*
 * Builds a proxy assembly from a text template when the class is first used, then forwards four
 * parameterless calls to an object of a type inside it through reflection. The static constructor
 * decides whether to regenerate the DLL beside the executing assembly from a template beside the
 * application executable, compiles it, then loads it. Loading caches four MethodInfo objects and
 * one shared instance in static fields, so every object of this class drives the same proxy
 * instance.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace Subassembly
{
internal class RStO12_Tafel_1_Zeile_2_2_V2020_1 {
	
	/// <summary>
	/// Shared by all instances of this class; assigned last in InitializeMethods, only after every
	/// lookup before it has succeeded.
	/// </summary>
	private static object _subassemblyProxy = null;
	private static MethodInfo _DrawMethod = null;
    private static MethodInfo _GetLogicalNamesMethod = null;
	private static MethodInfo _GetInputParametersMethod = null;
    private static MethodInfo _GetOutputParametersMethod = null;
	
    static RStO12_Tafel_1_Zeile_2_2_V2020_1()
    {
	    
        string strDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        string strDllFile = Path.Combine(strDirectory, "1a13a36a717747e0a429a348c048b0f1_Proxy.dll");

        string appStartUpPath = Path.GetDirectoryName(Application.ExecutablePath);
        string strTemplateFile = Path.Combine(appStartUpPath, "ProxyDllTemplate.tpl");


        // Rebuild when the DLL is missing, or when a template exists and was written later than
        // the DLL; a DLL dated yesterday with a template dated today triggers a rebuild. An
        // existing DLL with no template is reused.
        bool bNeedCompile = false;
        if (!File.Exists(strDllFile))
        {
            bNeedCompile = true;
        }
        else if (File.Exists(strTemplateFile))
        {
            DateTime dllTime = File.GetLastWriteTime(strDllFile);
            DateTime tmplTime = File.GetLastWriteTime(strTemplateFile);
            if (dllTime < tmplTime)
            {
                bNeedCompile = true;
            }
        }

        if (bNeedCompile)
        {
            string ProxyDllTemplate = File.ReadAllText(strTemplateFile);
            // Each placeholder is replaced everywhere it appears, so the generated type carries
            // this class's name.
            string strOutputCodes = ProxyDllTemplate.Replace("%SubassemblyClassName_Proxy%", "RStO12_Tafel_1_Zeile_2_2_V2020_1");
            strOutputCodes = strOutputCodes.Replace("%XamlFileName_Proxy%", "1a13a36a717747e0a429a348c048b0f1");
            strOutputCodes = strOutputCodes.Replace("%Version_Proxy%", "13.0.1361.0");
            string[] strReferencedAssemblies = new string[] { "System.Windows.Forms.dll", "Microsoft.CSharp.dll", "System.dll" };
            // Any earlier DLL is removed before the compiler writes to the same path.
            if (File.Exists(strDllFile)) File.Delete(strDllFile);
            CompileCodes(strOutputCodes, strReferencedAssemblies, strDllFile);
        }

        // Runs whether or not compilation happened, loading whichever DLL is now on disk.
        InitializeMethods(strDllFile);

    }

    private static void InitializeMethods(string dllFile)
    {
        // Exceptions are caught here, so a failed step leaves the later fields at null.
        try
        {
            Assembly assemb = Assembly.LoadFrom(dllFile);
            Type aType = assemb.GetType("Autodesk.SubassemblyComposer.CivilRuntime.RStO12_Tafel_1_Zeile_2_2_V2020_1", true);
            _DrawMethod = aType.GetMethod("Draw");
            _GetLogicalNamesMethod = aType.GetMethod("GetLogicalNames");
            _GetInputParametersMethod = aType.GetMethod("GetInputParameters");
            _GetOutputParametersMethod = aType.GetMethod("GetOutputParameters");
            _subassemblyProxy = Activator.CreateInstance(aType);
        }
        catch (Exception)
        {
        }
    }

    private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
    {
        // The third argument requests debug information, and GenerateExecutable false produces a
        // library.
        CompilerParameters compilerParams = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
        compilerParams.GenerateExecutable = false;
        using (CSharpCodeProvider provider = new CSharpCodeProvider())
        {
            var results = provider.CompileAssemblyFromSource(compilerParams, new string[] { sourceCodes });
            if (results.Errors.HasErrors)
            {
                // Thrown from within the static constructor, so it surfaces to callers as a
                // TypeInitializationException.
                throw new ApplicationException("Failed to compile assembly from source!" + results.Errors.ToString());
            }
        }
    }



	public void Draw()
    {
		// Called with no arguments; any return value is discarded.
		_DrawMethod.Invoke(_subassemblyProxy, null);
    }

    public void GetLogicalNames()
    {
        _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
    }

    public void GetOutputParameters()
    {
        _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
    }
	
	public void GetInputParameters()
    {
        _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
	}
	
}
}
