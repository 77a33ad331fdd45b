/*
 * Stand-in for the CAD host's part, as a console program: it loads the add-in (PipesAddIn.dll
 * beside it, or the path given with --addin), which runs the add-in's Initialize and registers its
 * commands, opens the drawing file given (an empty drawing when none is), then runs each command
 * typed on standard input as the host does, writing the editor's messages, and after each command
 * lists the drawing's block definitions.
 *   mono HostExample.exe [--addin PipesAddIn.dll] [drawing]
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace HostExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            string addIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PipesAddIn.dll");
            string drawing = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--addin" && i + 1 < args.Length)
                    addIn = args[++i];
                else
                    drawing = args[i];
            }

            AddInLoader.Load(Assembly.LoadFrom(Path.GetFullPath(addIn)));
            Document doc;
            try
            {
                doc = Application.DocumentManager.Open(drawing);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                Console.Error.WriteLine("Cannot open " + drawing + ": " + ex.Message);
                return 1;
            }
            Console.WriteLine("Opened " + doc.Name);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                doc.SendStringToExecute(line + " ", true, false, true);
                Console.WriteLine();
                Console.WriteLine("Blocks: " + string.Join(", ", BlockNames(doc.Database)));
            }
            return 0;
        }

        static string[] BlockNames(Database db)
        {
            var names = new System.Collections.Generic.List<string>();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (!btr.IsLayout)
                        names.Add(btr.Name);
                }
            }
            return names.ToArray();
        }
    }
}
