/*
 * Reads pipe runs and fittings from spreadsheet files into lists of plain records. Each method
 * opens the workbook at the given path, walks the used rows of its first worksheet after the first
 * one, and copies fixed columns into one record per row. The workbook is opened anew on every call
 * and disposed before the list is returned, so the file is not held open afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using ClosedXML.Excel;
namespace Pipes
{
    class ExcelData
    {
        public List<MyClass.ExcelDataPipes> getPipesData(string path)
        {
            List<MyClass.ExcelDataPipes> excelDataPipes = new List<MyClass.ExcelDataPipes>();
            using (var wb = new XLWorkbook(path))
            {
                var ws1 = wb.Worksheet(1);

                // Skip(1) drops the first used row as the header; rows with no used cells are not
                // listed by RowsUsed.
                foreach (var row in ws1.RowsUsed().Skip(1))
                {
                    MyClass.ExcelDataPipes data = new MyClass.ExcelDataPipes();
                    // An empty cell leaves the field at its default, null for text and 0 for
                    // numbers, so a row with only a diameter still adds a record.
                    if (!row.Cell(1).IsEmpty())
                    {
                        data.Alig = row.Cell(1).GetString();
                    }

                    if (!row.Cell(2).IsEmpty())
                    {
                        data.Diameter = row.Cell(2).GetDouble();
                    }

                    if (!row.Cell(3).IsEmpty())
                    {
                        data.PkStart = row.Cell(3).GetDouble();
                    }

                    // Columns 4 to 7 are not read for pipes.
                    if (!row.Cell(8).IsEmpty())
                    {
                        data.PkEnd = row.Cell(8).GetDouble();
                    }

                    excelDataPipes.Add(data);
                }
            }
            return excelDataPipes;
        }

        public List<MyClass.ExcelDataAccessories> getAccessoriesData(string path)
        {
            List<MyClass.ExcelDataAccessories> excelDataAccessories = new List<MyClass.ExcelDataAccessories>();
            using (var wb = new XLWorkbook(path))
            {
                var ws1 = wb.Worksheet(1);

                foreach (var row in ws1.RowsUsed().Skip(1))
                {
                    MyClass.ExcelDataAccessories data = new MyClass.ExcelDataAccessories();
                    // Fittings use columns 5, 6, 8 to 10, 19 to 21 and 28; other columns are not
                    // read, and empty cells leave defaults as in getPipesData.
                    if (!row.Cell(5).IsEmpty())
                    {
                        data.pk = row.Cell(5).GetDouble();
                    }

                    if (!row.Cell(6).IsEmpty())
                    {
                        data.type = row.Cell(6).GetString();
                    }

                    if (!row.Cell(8).IsEmpty())
                    {
                        data.material1 = row.Cell(8).GetString();
                    }

                    if (!row.Cell(9).IsEmpty())
                    {
                        data.material2 = row.Cell(9).GetString();
                    }

                    if (!row.Cell(10).IsEmpty())
                    {
                        data.material3 = row.Cell(10).GetString();
                    }

                    if (!row.Cell(19).IsEmpty())
                    {
                        data.diameter1 = row.Cell(19).GetDouble();
                    }

                    if (!row.Cell(20).IsEmpty())
                    {
                        data.diameter2 = row.Cell(20).GetDouble();
                    }

                    if (!row.Cell(21).IsEmpty())
                    {
                        data.diameter3 = row.Cell(21).GetDouble();
                    }

                    if (!row.Cell(28).IsEmpty())
                    {
                        data.ramal = row.Cell(28).GetString();
                    }
                    excelDataAccessories.Add(data);
                }
            }
            return excelDataAccessories;
        }
    }
}
