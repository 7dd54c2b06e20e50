// Stand-in for RegAsm.exe (the .NET Framework assembly registration tool), for "RegAsm <assembly>" only: loads the
// assembly, and for each public COM-visible creatable class records its ProgId and CLSID under HKEY_CLASSES_ROOT
// (Mono keeps HKCR in $MONO_REGISTRY_PATH/ClassesRoot), printing each type it registered. A missing or unloadable
// assembly gives RegAsm's error RA0000 and exit code 100. The path may be a Windows path (backslashes; a drive
// letter stays a relative folder name, as under MONO_IOMAP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace RegAsm
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("RegAsm : error RA0000 : No input file has been specified");
                return 100;
            }
            string path = args[args.Length - 1];
            Assembly asm;
            try
            {
                asm = Assembly.LoadFrom(Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar)));
            }
            catch (Exception)
            {
                Console.WriteLine("RegAsm : error RA0000 : Unable to locate input assembly '" + path + "' or one of its dependencies.");
                return 100;
            }

            bool asmVisible = asm.GetCustomAttribute<ComVisibleAttribute>()?.Value ?? true;
            List<Type> types;
            try
            {
                // A class whose dependencies are missing can't be looked at: RegAsm fails as a whole
                types = asm.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
                    && t.GetConstructor(Type.EmptyTypes) != null
                    && (t.GetCustomAttribute<ComVisibleAttribute>(false)?.Value ?? asmVisible)).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine("RegAsm : error RA0000 : " + ex.Message);
                return 100;
            }
            foreach (Type t in types)
            {
                string progId = Marshal.GenerateProgIdForType(t);
                string clsid = "{" + Clsid(t).ToString().ToUpperInvariant() + "}";
                using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(progId))
                {
                    k.SetValue("", t.FullName);
                    using (RegistryKey c = k.CreateSubKey("CLSID")) c.SetValue("", clsid);
                }
                using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid))
                {
                    k.SetValue("", t.FullName);
                    using (RegistryKey p = k.CreateSubKey("ProgId")) p.SetValue("", progId);
                    using (RegistryKey s = k.CreateSubKey("InprocServer32"))
                    {
                        s.SetValue("", "mscoree.dll");
                        s.SetValue("ThreadingModel", "Both");
                        s.SetValue("Class", t.FullName);
                        s.SetValue("Assembly", asm.FullName);
                        s.SetValue("RuntimeVersion", asm.ImageRuntimeVersion);
                    }
                }
                Console.WriteLine("Registered type " + t.FullName + " (ProgId " + progId + ", CLSID " + clsid + ")");
            }
            Console.WriteLine(types.Count > 0 ? "Types registered successfully" : "RegAsm : warning RA0000 : No types were registered");
            return 0;
        }

        // The class's GuidAttribute, else a name-based GUID (RFC 4122 version 3) from its assembly-qualified name
        static Guid Clsid(Type t)
        {
            GuidAttribute g = t.GetCustomAttribute<GuidAttribute>();
            if (g != null) return new Guid(g.Value);
            byte[] h;
            using (MD5 md5 = MD5.Create()) h = md5.ComputeHash(Encoding.UTF8.GetBytes(t.AssemblyQualifiedName));
            h[7] = (byte)((h[7] & 0x0F) | 0x30); // Guid(byte[]) keeps the first three fields little-endian
            h[8] = (byte)((h[8] & 0x3F) | 0x80);
            return new Guid(h);
        }
    }
}
