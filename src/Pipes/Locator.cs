/*
 * Loads dependent libraries from one folder when the runtime cannot find them on its own.
 * InstallLocator stores the folder and hooks the domain's assembly resolve event; the handler then
 * maps each requested name to a dll file in that folder.
 */
using System;
using System.IO;
using System.Reflection;
using Exception = System.Exception;

namespace Pipes
{
    /// <summary>
    /// Class uses to load dependent librarys
    /// </summary>
    internal class Locator
    {
        private string _path;

        /// <summary>
        /// Constructor
        /// </summary>
        public Locator()
        {
        }

        /// <summary>
        /// Install locator, which load required librays
        /// </summary>
        /// <param name="path"></param>
        public void InstallLocator(string path)
        {

            _path = path;
            // Must run before any type from a dependent library is first needed, since the event
            // is raised only after normal probing fails.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
        }

        /// <summary>
        /// Load required library
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">Name</param>
        /// <returns></returns>
        private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {

            // A full name such as "ClosedXML, Version=..., Culture=neutral" is cut at the first
            // comma, giving ClosedXML.dll in the stored folder; the version is ignored.
            int commaIndex = args.Name.IndexOf(",");
            if (commaIndex > -1)
            {
                try
                {
                    string assemblyName = args.Name.Substring(0, commaIndex);
                    string asmPath = _path + @"\" + assemblyName + ".dll";
                    if (File.Exists(asmPath))
                        return Assembly.LoadFrom(asmPath);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.Message);
                }
            }
            // Returning null tells the runtime this handler could not supply the assembly.
            return null;
        }
    }
}
