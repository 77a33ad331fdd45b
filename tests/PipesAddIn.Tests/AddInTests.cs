/*
 * Exercises the pipes add-in end to end through the host. Each test writes a drawing as text lines
 * to a temporary file, opens it as the active document, and then either runs a command or calls
 * StylesOpt directly before reading the database back. Run captures what a command prints, so
 * failures can be asserted on its text. Block and Tags turn block definitions into tag lists that
 * can be compared.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Xunit;

// The tests share the host stand-in's active document and the console: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pipes.Tests
{
    public class AddInTests
    {
        // The host loads the add-in once, as it does at its start.
        static AddInTests()
        {
            // The static constructor runs before the first test uses the class, so the add-in is
            // loaded before any test sends it a command.
            AddInLoader.Load(typeof(PipesApp).Assembly);
        }

        static Document Open(string drawing)
        {
            // GetTempFileName creates a fresh empty file, so each test gets its own drawing and
            // never sees another test's edits.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, drawing);
            return Application.DocumentManager.Open(file);
        }

        static string Run(Document doc, string command)
        {
            // Console output is swapped only for the command and restored in finally, even if the
            // command throws, so later tests and the runner still write to the real console.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // The trailing space ends the command the way Enter would.
            try { doc.SendStringToExecute(command + " ", true, false, true); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        static BlockTableRecord Block(Database db, string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // Returns null when the name is missing, which lets tests assert that a block was
                // not created.
                return table.Has(name) ? (BlockTableRecord)tr.GetObject(table[name], OpenMode.ForRead) : null;
            }
        }

        static string[] Tags(Database db, BlockTableRecord block)
        {
            // Every entity is cast to AttributeDefinition, so this only suits blocks holding
            // nothing but attribute definitions; tags come back in the block's own order.
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return block.Cast<ObjectId>().Select(id => ((AttributeDefinition)tr.GetObject(id, OpenMode.ForRead)).Tag).ToArray();
        }

        [Fact]
        public void LoadBlocksCopiesThePipeBlocksAndReplacesSameNamedOnes()
        {
            Document doc = Open("BLOCK PV-VALVULA\nATTDEF OLD\nEND\nBLOCK ARQUETA\nATTDEF PK\nEND\n");
            // Comparing against the old id proves the existing definition is redefined in place
            // rather than erased and re-added.
            ObjectId oldId = Block(doc.Database, "PV-VALVULA").Id;

            string output = Run(doc, "LoadBlocks");

            Assert.DoesNotContain("Error", output);
            BlockTableRecord valve = Block(doc.Database, "PV-VALVULA");
            Assert.Equal(oldId, valve.Id);
            // The OLD tag is gone, replaced by the loaded definition's tags.
            Assert.Equal(new[] { "TUBERIA", "DN", "PK" }, Tags(doc.Database, valve));
            Assert.Equal(new[] { "TUBERIA", "DN" }, Tags(doc.Database, Block(doc.Database, "PV-VENTOSA")));
            Assert.NotNull(Block(doc.Database, "PV-DESAGUE"));
            // ARQUETA is not one of the pipe blocks, so its definition is left as it was.
            Assert.Equal(new[] { "PK" }, Tags(doc.Database, Block(doc.Database, "ARQUETA")));
        }

        [Fact]
        public void LoadBlocksWritesAFailureOnTheCommandLine()
        {
            Document doc = Open("LAYER 0\n");
            // Preferences is reached late-bound through dynamic, and the temp path is restored in
            // finally so a failing assertion does not break other tests.
            dynamic preferences = Application.Preferences;
            string temp = preferences.Files.TempFilePath;
            // A folder inside a plain file cannot be written to, whatever the path separator.
            preferences.Files.TempFilePath = Path.Combine(Path.GetTempFileName(), "sub");
            try
            {
                Assert.Contains("Error during copy: eFileNotFound", Run(doc, "LoadBlocks"));
            }
            finally
            {
                preferences.Files.TempFilePath = temp;
            }
            // After the failed copy, no pipe block has reached the drawing.
            Assert.Null(Block(doc.Database, "PV-VALVULA"));
        }

        [Fact]
        public void StylesOptListsTheNamedObjectsOfTheActiveDrawing()
        {
            Open(string.Join("\n", "LAYER 0", "LAYER C-ALIGN", "SURFACE Terreno", "SURFACE Ajustado", "PARTLIST PVC",
                "ALIGNMENTSTYLE Basic", "ALIGNMENTSTYLE Proposed", "ALIGNMENTLABELSET Major Minor", "PROFILESTYLE Design",
                "PROFILELABELSET Complete", "PROFILEVIEWSTYLE Grid", "PROFILEVIEWBANDSET Elevations", "BLOCK B", "END"));

            // Lists are compared by name only, and the expected arrays follow the order the
            // objects appear in the drawing; block B appears in none of them.
            Func<System.Collections.Generic.List<MyClass.ComboBoxItems>, string[]> names = items => items.Select(i => i.Name).ToArray();
            Assert.Equal(new[] { "Terreno", "Ajustado" }, names(StylesOpt.getSurfaces()));
            Assert.Equal(new[] { "PVC" }, names(StylesOpt.GetCatalog()));
            Assert.Equal(new[] { "Basic", "Proposed" }, names(StylesOpt.AlignStyles()));
            Assert.Equal(new[] { "Major Minor" }, names(StylesOpt.AlignLabels()));
            Assert.Equal(new[] { "Design" }, names(StylesOpt.ProfileStyles()));
            Assert.Equal(new[] { "Complete" }, names(StylesOpt.ProfileLabels()));
            Assert.Equal(new[] { "Grid" }, names(StylesOpt.ProfileViewStyles()));
            Assert.Equal(new[] { "Elevations" }, names(StylesOpt.ProfileViewBandsStyles()));
            Assert.Equal(new[] { "0", "C-ALIGN" }, names(StylesOpt.LayersList()));
            Assert.All(StylesOpt.LayersList(), item => Assert.False(item.Id.IsNull));
        }
    }
}
