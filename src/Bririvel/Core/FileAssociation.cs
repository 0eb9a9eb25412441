using System;
using System.Reflection;
using Microsoft.Win32;

namespace Bririvel.Core
{
    /// <summary>
    /// Registers the program as the "open" and "add" handler of the music file types, so the
    /// desktop starts it as "bririvel.exe open file" or "bririvel.exe add file". The verbs are the
    /// current user's, which needs no administrator.
    /// </summary>
    class FileAssociation
    {
        public static void LoadFileAssociation()
        {
            string exe = Assembly.GetEntryAssembly().Location;
            foreach (string type in Global.g_FileTypes)
            {
                using (RegistryKey shell = Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + type + "\\shell"))
                {
                    foreach (string verb in new string[] { "open", "add" })
                    {
                        using (RegistryKey command = shell.CreateSubKey(verb + "\\command"))
                        {
                            command.SetValue(null, "\"" + exe + "\" " + verb + " \"%1\"");
                        }
                    }
                }
            }
        }
    }
}
