/*
 * Swaps attributed symbol blocks in the active drawing for the pipe symbol definitions carried in
 * the add-in. The LoadBlocks command writes the embedded DWG resource to the temp folder, reads it
 * into a side database and clones its named, non-layout block definitions into the active drawing,
 * replacing same-named ones. InsertBlock then places the definition whose name is "PV-" plus the
 * original block's name and copies the original's attribute values by tag through FindAttValue,
 * after which removeBlock erases the original. LoadBlocks must run before InsertBlock, and
 * attributes must be read before the original is erased. Each method opens its own transaction on
 * the active document's database.
 */
using System;
using System.IO;


using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using System.Linq;




[assembly: CommandClass(typeof(Pipes.Blocks))] 
namespace Pipes
{
    class Blocks
    {
        /// <summary>
        /// The target definition is the original name with a "PV-" prefix, so a block named "VALVE"
        /// is replaced by a reference to "PV-VALVE".
        /// </summary>
        public void InsertBlock(BlockReference block, Point3d insPt)
        {
            string BlockName = "PV-" + block.Name;

            Document CurDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = CurDoc.Database;

            // The document is locked so the database can be written even when this runs outside a
            // command, such as from a palette or event.
            using (CurDoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable;
                    blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable; //'Get the block table from the drawing

                    BlockTableRecord blockTableRecord;
                    // The indexer throws if no definition with that name exists, so LoadBlocks
                    // must have copied it in first; the record is opened to walk its attribute
                    // definitions.
                    blockTableRecord = trans.GetObject(blockTable[BlockName], OpenMode.ForRead) as BlockTableRecord;  //'Check the block name, to see if it exists

                    // The new reference is created at insPt with unit scale and zero rotation.
                    using (BlockReference acBlkRef = new BlockReference(insPt, blockTable[BlockName])) // insertion point.     'Create a reference to it
                    {
                        BlockTableRecord ownerBlockTableRecord;
                        // The reference is appended to the current space and registered with the
                        // transaction before any attribute is added, because attributes can only
                        // be appended to a reference that is already in the database.
                        ownerBlockTableRecord = trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                        ownerBlockTableRecord.AppendEntity(acBlkRef);
                        trans.AddNewlyCreatedDBObject(acBlkRef, true);

                        //'If it has attributes, then add them
                        foreach (ObjectId attId in blockTableRecord) //'for each attribute in the collection
                        {
                            Entity ent = (Entity)trans.GetObject(attId, OpenMode.ForRead);
                            //'If the object is an attribute definition
                            if (ent is AttributeDefinition)
                            {
                                 AttributeDefinition attDef = (AttributeDefinition)ent;
                                AttributeReference attRef = new AttributeReference(); //'create a reference to the attribute
                                // The attribute takes its position and style from the definition,
                                // transformed by the reference's block transform so it sits where
                                // the definition puts it relative to insPt.
                                attRef.SetAttributeFromBlock(attDef, acBlkRef.BlockTransform);
                                // The value is looked up by tag on the original block; each lookup
                                // opens a separate transaction.
                                string str = FindAttValue(attRef.Tag, block);
                                // Tags that are missing on the original or hold empty text come
                                // back as "" and are never appended, so the new reference carries
                                // only the attributes that had a value.
                                if (str != "" )
                                {
                                    attRef.TextString = str;
                                    acBlkRef.AttributeCollection.AppendAttribute(attRef); //'add the block to the referance
                                    trans.AddNewlyCreatedDBObject(attRef, true); //'Record the change in the transation
                                }
                            }

                        }
                    }
                    // Without the commit the transaction aborts on disposal and neither the
                    // reference nor its attributes are kept.
                    trans.Commit(); //'Commit the transation
                }
            }
        }
        /// <summary>
        /// Returns the text of the first attribute on block whose tag equals attToFind (an ordinal,
        /// case-sensitive match), or "" when none does; a "TUBERIA" value gets the same "PV-"
        /// prefix InsertBlock uses for block names, so "A1" becomes "PV-A1".
        /// </summary>
        public string FindAttValue(string attToFind, BlockReference block)
        {
            string attValue = "";

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            BlockTableRecord blkRec = null;

            using (Transaction tr = db.TransactionManager.StartTransaction()) //'Start the transaction
            {

                //Get the underlying block definition to check for dynamic block and then to see
                //if it's anonymous, if it is get the dynamic block definition 
                if (block.IsDynamicBlock)
                {
                    blkRec = tr.GetObject(block.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord; //'Open the dynamic block's table record read-only
                }

                else
                {
                    blkRec = tr.GetObject(block.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord; //' = Open the block's table record read-only
                }

                using (blkRec)
                {
                    // The attributes are read from the reference itself, so the values are the
                    // ones set on this particular block.
                    foreach (ObjectId attRefId in block.AttributeCollection)
                    {
                        DBObject obj = tr.GetObject(attRefId, OpenMode.ForRead);
                        AttributeReference attRef = obj as AttributeReference; //' Referenca a los atributos
                        if (attRef != null && attRef.Tag == attToFind)
                        {
                            attValue = attRef.TextString;
                            if (attRef.Tag == "TUBERIA") attValue = "PV-" + attValue;
                            break;
                        }
                    }
                    blkRec.Dispose();
                }
                tr.Dispose();
            }
            return attValue;
        }
        /// <summary>
        /// Only block.Id is used: the reference is reopened for write in a new transaction and
        /// erased, so it must be called after its attributes have been read.
        /// </summary>
        public void removeBlock(BlockReference block)
        {
            Document CurDoc = Application.DocumentManager.MdiActiveDocument;
            Database db = CurDoc.Database;

            using (CurDoc.LockDocument())
            {
                    //Start a transaction
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        //Open the Block reference for write
                        BlockReference br = trans.GetObject(block.Id, OpenMode.ForWrite) as BlockReference;

                        //Erase the block reference
                        br.Erase();
                        // The erase takes effect only when the transaction commits.
                        trans.Commit();
                    }
            }
        }
                /// <summary>
                /// Command that copies the embedded block definitions into the active drawing; it
                /// must run before InsertBlock can find any "PV-" definition.
                /// </summary>
                [CommandMethod("LoadBlocks")] 
        public void LoadBlocks()
        {
            DocumentCollection acDocMgr = Application.DocumentManager;
            Database hostDB = acDocMgr.MdiActiveDocument.Database;

            // The side database is created empty and without a document, ready to be filled by
            // ReadDwgFile.
            Database sourceDB = new Database(false, true);

            try
            {
                // Reference the blocks definition DWG resource file from our assembly
                string dwgFile = ExtractFileFromResource("pvBlocks");

                // Read the DWG into a side database
                Document AcadDoc = Application.DocumentManager.MdiActiveDocument;
                using (AcadDoc.LockDocument())
                {
                    // The extracted file is opened with read sharing, code-page conversion allowed
                    // and an empty password.
                    sourceDB.ReadDwgFile(dwgFile, FileShare.Read, true, "");

                    ObjectIdCollection blockIds = new ObjectIdCollection();
                    TransactionManager tm = sourceDB.TransactionManager;
                    using (Transaction myT = tm.StartTransaction())
                    {
                        // Open the block table
                        BlockTable bt = (BlockTable)tm.GetObject(
                            sourceDB.BlockTableId,
                            OpenMode.ForRead,
                            false
                        );

                        // Check each block in the block table
                        foreach (ObjectId btrId in bt)
                        {
                            BlockTableRecord btr =
                                (BlockTableRecord)tm.GetObject(btrId,
                                    OpenMode.ForRead, false);
                            // Only add named & non-anonymous blocks
                            if (!btr.IsAnonymous && !btr.IsLayout)
                            {
                                blockIds.Add(btrId);
                            }
                            btr.Dispose();
                        }
                        // Copy blocks from source to destination database
                        IdMapping mapping = new IdMapping();
                        // Replace makes the embedded definitions overwrite same-named definitions
                        // already in the host; the last argument asks for the translation of
                        // references to be done at once rather than deferred.
                        sourceDB.WblockCloneObjects(
                            blockIds,
                            hostDB.BlockTableId,
                            mapping,
                            DuplicateRecordCloning.Replace,
                            false
                        );
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime errors are reported, as a line on the command line of the
                // active document.
                Editor hostDBEditor = acDocMgr.MdiActiveDocument.Editor;
                hostDBEditor.WriteMessage("\nError during copy: " + ex.Message);
            }
            // The side database is disposed after the copy or after a reported error.
            sourceDB.Dispose();
        }
        /// <summary>
        /// Writes the named embedded resource to "&lt;TempFilePath&gt;\&lt;name&gt;.dwg", so
        /// "pvBlocks" becomes TempFilePath plus "\pvBlocks.dwg", and returns that path, or "" if
        /// anything fails, after writing the failure on the command line.
        /// </summary>
        private static string ExtractFileFromResource(string resourceName)
        {
            // Preferences is a COM object, so its Files.TempFilePath property is reached through
            // late binding with dynamic.
            dynamic acapp = Autodesk.AutoCAD.ApplicationServices.Application.Preferences;

            string path = (string)acapp.Files.TempFilePath + "\\" + resourceName + ".dwg";

            try
            {
                byte[] data = (byte[])Properties.Resources.ResourceManager.GetObject(resourceName);

                // Any earlier extracted copy is removed before the new bytes are written.
                if (File.Exists(path))
                    File.Delete(path);

                using (FileStream destinationFile = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    destinationFile.Write(data, 0, data.Length);
                    destinationFile.Close();
                }

                return path;
            }
            catch (System.Exception ex)
            {
                // Any failure, including a missing resource or a locked temp file, is written on
                // the command line and yields an empty path instead of an exception.
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError extracting " + resourceName + ": " + ex.Message);
                return "";
            }

        }
    }
}
