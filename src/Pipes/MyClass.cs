/*
 * Groups the plain record types that carry spreadsheet rows, list entries and drawing object
 * references between the other classes.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Pipes
{
    public class MyClass
    {
        /// <summary>
        /// One pipe run row from getPipesData; fields keep their defaults when their cells were
        /// empty.
        /// </summary>
        public class ExcelDataPipes
        {
            public string Alig { get; set; }
            public double Diameter { get; set; }
            public double PkStart { get; set; }
            public double PkEnd { get; set; }
        }

        public class AligListItem
        {
            public bool check { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// Holds object ids into the drawing database for the items tied to one alignment by name.
        /// </summary>
        public class AlignCollection
        {
            public string name { get; set; }
            public ObjectId alignID { get; set; }
            public ObjectId profViewID { get; set; }
            public ObjectId surfaceProfileId { get; set; }
            public ObjectId rasanteId { get; set; }
            public ObjectId polyAuxId { get; set; }
            public ObjectId pressurePipeId { get; set; }
        }

        /// <summary>
        /// Pairs a drawing object id with its name; the settings panel shows and stores only the
        /// name.
        /// </summary>
        public class ComboBoxItems
        {
            public ObjectId Id { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// One fitting row from getAccessoriesData, with up to three materials and diameters.
        /// </summary>
        public class ExcelDataAccessories
        {
            public string ramal { get; set; }
            public double pk { get; set; }
            public string type { get; set; }
            public string material1 { get; set; }
            public string material2 { get; set; }
            public string material3 { get; set; }
            public double diameter1 { get; set; }
            public double diameter2 { get; set; }
            public double diameter3 { get; set; }
        }
    }
}
