/*
 * Stand-in for the CAD host's runtime: its exception, the attributes that name an add-in's start
 * class and command classes, and the start interface. AddInLoader does what the host does when it
 * loads an add-in: it calls the start class's Initialize and registers the command methods, which
 * Document.SendStringToExecute then runs by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus { OK, FileNotFound, BadDwgFile, KeyNotFound, NullObjectId, WasErased }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus errorStatus) : base("e" + errorStatus)
        {
            ErrorStatus = errorStatus;
        }

        public ErrorStatus ErrorStatus { get; private set; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }

        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }

        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }

        public string GlobalName { get; private set; }
    }

    public static class AddInLoader
    {
        internal static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Starts the add-in and registers its commands.
        /// </summary>
        public static void Load(Assembly addIn)
        {
            foreach (CommandClassAttribute commandClass in addIn.GetCustomAttributes(typeof(CommandClassAttribute), false))
                foreach (MethodInfo method in commandClass.Type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                    foreach (CommandMethodAttribute command in method.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                        commands[command.GlobalName] = method;
            foreach (ExtensionApplicationAttribute start in addIn.GetCustomAttributes(typeof(ExtensionApplicationAttribute), false))
                ((IExtensionApplication)Activator.CreateInstance(start.Type)).Initialize();
        }
    }
}
