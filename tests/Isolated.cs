using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs each test in a load context of its own, so the game's static classes and the engine
/// stand-in start fresh, with the repository root as the working folder (Assets/ is read there).
/// </summary>
public static class Isolated
{
    static readonly string[] ownAssemblies = { "UnityEngine", "Assembly-CSharp", "Host", "tests", "System.Runtime.Serialization.Formatters" };

    /// <summary>
    /// In the default context it runs the calling test again in a fresh context and returns true;
    /// inside that context it returns false, so the caller goes on with its body.
    /// </summary>
    public static bool Run(object aTest, [CallerMemberName] string aName = null)
    {
        Type type = aTest.GetType();
        if (AssemblyLoadContext.GetLoadContext(type.Assembly) != AssemblyLoadContext.Default)
        {
            return false;
        }

        Environment.CurrentDirectory = Root();
        TestContext context = new TestContext();
        using (context.EnterContextualReflection())
        {
            Type isolatedType = context.LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
            try
            {
                isolatedType.GetMethod(aName).Invoke(Activator.CreateInstance(isolatedType), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }

            // The engine logs what a script throws and goes on; a test fails on it all the same.
            IList exceptions = (IList)context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Engine").GetField("exceptions").GetValue(null);
            if (exceptions.Count > 0)
            {
                ExceptionDispatchInfo.Capture((Exception)exceptions[0]).Throw();
            }
        }
        return true;
    }

    static string Root()
    {
        string folder = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(folder, "Assembly-CSharp.csproj")))
        {
            folder = Path.GetDirectoryName(folder.TrimEnd('/'));
        }
        return folder;
    }

    class TestContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName anAssemblyName)
        {
            if (Array.IndexOf(ownAssemblies, anAssemblyName.Name) < 0)
            {
                return null;
            }
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, anAssemblyName.Name + ".dll"));
        }
    }
}
