/*
 * Stand-in for the CAD host's civil-engineering layer: the civil document of the active drawing,
 * with its surfaces, pressure part lists, styles and label set styles, each a named object that
 * the drawing file lists.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.AutoCAD.DatabaseServices.Civil
{
    static class CivilNamedObject
    {
        internal static DBObject Create(string kind, string name)
        {
            if (kind == "SURFACE")
                return new Surface { Name = name };
            if (kind == "PARTLIST")
                return new PressurePartList { Name = name };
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

    public class PressurePartList : DBObject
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

        public ObjectIdCollection GetSurfaceIds() { return database.civil["SURFACE"]; }

        public ObjectIdCollection GetPressurePartLists() { return database.civil["PARTLIST"]; }
    }

    public class StylesRoot
    {
        internal StylesRoot(Database database)
        {
            AlignmentStyles = database.civil["ALIGNMENTSTYLE"];
            ProfileStyles = database.civil["PROFILESTYLE"];
            ProfileViewStyles = database.civil["PROFILEVIEWSTYLE"];
            ProfileViewBandSetStyles = database.civil["PROFILEVIEWBANDSET"];
            LabelSetStyles = new LabelSetStylesRoot(database);
        }

        public ObjectIdCollection AlignmentStyles { get; private set; }
        public ObjectIdCollection ProfileStyles { get; private set; }
        public ObjectIdCollection ProfileViewStyles { get; private set; }
        public ObjectIdCollection ProfileViewBandSetStyles { get; private set; }
        public LabelSetStylesRoot LabelSetStyles { get; private set; }
    }

    public class LabelSetStylesRoot
    {
        internal LabelSetStylesRoot(Database database)
        {
            AlignmentLabelSetStyles = database.civil["ALIGNMENTLABELSET"];
            ProfileLabelSetStyles = database.civil["PROFILELABELSET"];
        }

        public ObjectIdCollection AlignmentLabelSetStyles { get; private set; }
        public ObjectIdCollection ProfileLabelSetStyles { get; private set; }
    }
}
