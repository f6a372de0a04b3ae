// Stand-in for WPF's PresentationFramework, which Mono lacks: only the two types of the
// ThemeInfo attribute on the Aurora UI assembly, so that reading that assembly's attributes
// (as its ResourceManager does) works under Mono. Built in memory when the load fails.
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Privifen.Stubs
{
    public static class PresentationFrameworkOnMono
    {
        private static Assembly standIn;

        public static void Install()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                new AssemblyName(e.Name).Name == "PresentationFramework" ? (standIn ?? (standIn = Build())) : null;
        }

        private static Assembly Build()
        {
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework") { Version = new Version(4, 0, 0, 0) }, AssemblyBuilderAccess.Run);
            var module = assembly.DefineDynamicModule("PresentationFramework");
            var location = module.DefineEnum("System.Windows.ResourceDictionaryLocation", TypeAttributes.Public, typeof(int));
            location.DefineLiteral("None", 0);
            location.DefineLiteral("SourceAssembly", 1);
            location.DefineLiteral("ExternalAssembly", 2);
            Type locationType = location.CreateType();
            var attribute = module.DefineType("System.Windows.ThemeInfoAttribute", TypeAttributes.Public | TypeAttributes.Sealed, typeof(Attribute));
            var constructor = attribute.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { locationType, locationType });
            var il = constructor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(Attribute).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
            il.Emit(OpCodes.Ret);
            attribute.CreateType();
            return assembly;
        }
    }
}
