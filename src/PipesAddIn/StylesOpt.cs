/*
 * Lists the named objects of the active drawing that the Configs and Styles panels offer: its
 * surfaces and pressure part lists, its alignment, profile and profile view styles, its label set
 * styles and its layers. Each list pairs an object's id with its name, in the drawing's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Pipes
{
    /// <summary>
    /// ReadNames and the public lists below it read the active drawing through the CivilApplication
    /// active document and the AutoCAD database, so both must refer to the same drawing.
    /// </summary>
    public static class StylesOpt
    {
        /// <summary>
        /// Opens every id read-only in one transaction on the active drawing's database and pairs
        /// it with the name the selector reads from the opened object; the list keeps the order of
        /// ids, and no ids give an empty list.
        /// </summary>
        private static List<MyClass.ComboBoxItems> ReadNames<T>(IEnumerable<ObjectId> ids, Func<T, string> name) where T : DBObject
        {
            List<MyClass.ComboBoxItems> items = new List<MyClass.ComboBoxItems>();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    // The cast to T throws if an id opens as an object that is not a T, so each
                    // caller passes ids of one kind.
                    T obj = (T)tr.GetObject(id, OpenMode.ForRead);
                    items.Add(new MyClass.ComboBoxItems { Id = id, Name = name(obj) });
                }
                // Nothing was opened for write, so committing only ends the read.
                tr.Commit();
            }
            return items;
        }

        /// <summary>
        /// Every style collection below is read through StyleBase, whose Name is the style's name.
        /// </summary>
        private static List<MyClass.ComboBoxItems> StyleNames(IEnumerable<ObjectId> ids)
        {
            return ReadNames<StyleBase>(ids, style => style.Name);
        }

        public static List<MyClass.ComboBoxItems> getSurfaces()
        {
            // The surface ids come as a non-generic collection, so Cast turns them into the
            // ObjectId sequence ReadNames takes.
            return ReadNames<Surface>(CivilApplication.ActiveDocument.GetSurfaceIds().Cast<ObjectId>(), surface => surface.Name);
        }

        public static List<MyClass.ComboBoxItems> GetCatalog()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.GetPressurePartLists());
        }

        public static List<MyClass.ComboBoxItems> AlignLabels()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles);
        }

        public static List<MyClass.ComboBoxItems> AlignStyles()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.AlignmentStyles);
        }

        public static List<MyClass.ComboBoxItems> ProfileLabels()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.LabelSetStyles.ProfileLabelSetStyles);
        }

        public static List<MyClass.ComboBoxItems> ProfileStyles()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.ProfileStyles);
        }

        public static List<MyClass.ComboBoxItems> ProfileViewStyles()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.ProfileViewStyles);
        }

        public static List<MyClass.ComboBoxItems> ProfileViewBandsStyles()
        {
            return StyleNames(CivilApplication.ActiveDocument.Styles.ProfileViewBandSetStyles);
        }

        /// <summary>
        /// Layers are read in two passes: the first gathers the layer table's record ids, and
        /// ReadNames then opens each record in its own transaction for its name.
        /// </summary>
        public static List<MyClass.ComboBoxItems> LayersList()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            List<ObjectId> ids = new List<ObjectId>();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead))
                    ids.Add(id);
            }
            return ReadNames<LayerTableRecord>(ids, layer => layer.Name);
        }
    }
}
