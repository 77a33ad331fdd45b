/*
 * Stand-in for the CAD host's civil-engineering layer: the civil document of the active drawing,
 * with its surfaces, styles, label set styles and pressure part lists (read through the styles
 * root's extension method, as on the host), each a named object that the drawing file lists.
 */
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.AutoCAD.DatabaseServices.Civil
{
    static class CivilNamedObject
    {
        internal static DBObject Create(string kind, string name)
        {
            // A surface is a plain Surface in this stub; on the host, Surface is an abstract base
            // and each drawing surface is a concrete kind such as TinSurface.
            if (kind == "SURFACE")
                return new Surface { Name = name };
            if (kind == "PARTLIST")
                return new PressurePartList { Name = name };
            // Every style kind, label set styles included, yields a plain StyleBase here; on the
            // host each kind has its own StyleBase subclass, such as AlignmentStyle or
            // ProfileStyle.
            return new StyleBase { Name = name };
        }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class Surface : Entity
    {
        public string Name { get; set; }
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public class StyleBase : DBObject
    {
        public string Name { get; set; }
    }

    public class PressurePartList : StyleBase
    {
    }

    /// <summary>
    /// The ids of one kind of style in the drawing, in the drawing's order.
    /// </summary>
    public class StyleCollectionBase : IEnumerable<ObjectId>
    {
        readonly List<ObjectId> ids;

        internal StyleCollectionBase(List<ObjectId> ids)
        {
            this.ids = ids;
        }

        public IEnumerator<ObjectId> GetEnumerator() { return ids.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class StylesRootPressurePipesExtension
    {
        public static StyleCollectionBase GetPressurePartLists(this StylesRoot styles)
        {
            return styles.pressurePartLists;
        }
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument
        {
            get { return new CivilDocument(Application.DocumentManager.MdiActiveDocument.Database); }
        }
    }

    public class CivilDocument
    {
        readonly Database database;

        internal CivilDocument(Database database)
        {
            this.database = database;
            Styles = new StylesRoot(database);
        }

        public StylesRoot Styles { get; private set; }

        public ObjectIdCollection GetSurfaceIds()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            foreach (ObjectId id in database.civil["SURFACE"])
                ids.Add(id);
            return ids;
        }
    }

    public class StylesRoot
    {
        internal StylesRoot(Database database)
        {
            AlignmentStyles = new StyleCollectionBase(database.civil["ALIGNMENTSTYLE"]);
            ProfileStyles = new StyleCollectionBase(database.civil["PROFILESTYLE"]);
            ProfileViewStyles = new StyleCollectionBase(database.civil["PROFILEVIEWSTYLE"]);
            ProfileViewBandSetStyles = new StyleCollectionBase(database.civil["PROFILEVIEWBANDSET"]);
            pressurePartLists = new StyleCollectionBase(database.civil["PARTLIST"]);
            LabelSetStyles = new LabelSetStylesRoot(database);
        }

        internal readonly StyleCollectionBase pressurePartLists;

        public StyleCollectionBase AlignmentStyles { get; private set; }
        public StyleCollectionBase ProfileStyles { get; private set; }
        public StyleCollectionBase ProfileViewStyles { get; private set; }
        public StyleCollectionBase ProfileViewBandSetStyles { get; private set; }
        public LabelSetStylesRoot LabelSetStyles { get; private set; }
    }

    public class LabelSetStylesRoot
    {
        internal LabelSetStylesRoot(Database database)
        {
            AlignmentLabelSetStyles = new StyleCollectionBase(database.civil["ALIGNMENTLABELSET"]);
            ProfileLabelSetStyles = new StyleCollectionBase(database.civil["PROFILELABELSET"]);
        }

        public StyleCollectionBase AlignmentLabelSetStyles { get; private set; }
        public StyleCollectionBase ProfileLabelSetStyles { get; private set; }
    }
}
