/*
 * Stand-in for the CAD host's application services: the documents, the active one, its editor
 * (which writes to the console) and the user preferences. SendStringToExecute runs a command that
 * an add-in registered, as the host does when the name is typed.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        static readonly DocumentCollection documents = new DocumentCollection();
        static readonly Preferences preferences = new Preferences();

        public static DocumentCollection DocumentManager { get { return documents; } }

        /// <summary>
        /// Late-bound in the add-in, as the host's is a COM object.
        /// </summary>
        public static object Preferences { get { return preferences; } }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return Core.Application.DocumentManager; } }

        public static object Preferences { get { return Core.Application.Preferences; } }
    }

    public class Preferences
    {
        public PreferencesFiles Files { get; } = new PreferencesFiles();
    }

    public class PreferencesFiles
    {
        public string TempFilePath { get; set; } = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }

        /// <summary>
        /// Opens a drawing file, or a new empty drawing when the name is null, and makes it active.
        /// </summary>
        public Document Open(string fileName)
        {
            Database database = new Database(fileName == null, false);
            if (fileName != null)
                database.ReadDwgFile(fileName, FileShare.Read, true, "");
            MdiActiveDocument = new Document(database, fileName ?? "Drawing1.dwg");
            return MdiActiveDocument;
        }
    }

    public sealed class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }

    public class Document
    {
        internal Document(Database database, string name)
        {
            Database = database;
            Name = name;
            Editor = new Editor();
        }

        public Database Database { get; private set; }

        public Editor Editor { get; private set; }

        public string Name { get; private set; }

        public DocumentLock LockDocument() { return new DocumentLock(); }

        /// <summary>
        /// Runs the command named by the first word; a space or a line end after it stands for Enter.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            string name = command.Trim().Split(' ')[0];
            if (name.Length == 0)
                return;
            if (activate)
                Core.Application.DocumentManager.MdiActiveDocument = this;
            if (echoCommand)
                Editor.WriteMessage("\nCommand: " + name);
            MethodInfo method;
            if (!AddInLoader.commands.TryGetValue(name, out method))
            {
                Editor.WriteMessage("\nUnknown command \"" + name.ToUpperInvariant() + "\".");
                return;
            }
            try
            {
                method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), null);
            }
            catch (TargetInvocationException ex)
            {
                Editor.WriteMessage("\nUnhandled exception in " + name + ": " + ex.InnerException.Message);
            }
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(parameter.Length == 0 ? message : string.Format(message, parameter));
        }
    }
}
