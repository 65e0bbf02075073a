/*
 * Writes small ExcelDataTables with ExcelExport.ExportExcel into the temp folder and reads the XML
 * spreadsheet text back. The first test checks the worksheet name, the row count and the cell
 * markup. The second checks that an empty table leaves no file behind.
 */
using System.IO;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
    public class ExcelExportTests
    {
        [Fact]
        public void ExportWritesOneSpreadsheetRowPerTableRow()
        {
            string file = Path.Combine(Path.GetTempPath(), "aiwar-export-test.xml");
            // The earlier "old" text shows whether the file was replaced from its start rather
            // than appended to.
            File.WriteAllText(file, "old");
            ExcelDataTable table = new ExcelDataTable();
            table.TableName = "Units";
            ExcelDataRow header = table.AddRow();
            header.AddCell("Type", "s22");
            header.AddCell("Strength", "s22");
            ExcelDataRow row = table.AddRow();
            row.AddCell("Fighter", "s21");
            row.AddCell("12", "s23");

            ExcelExport.ExportExcel(file, table);

            string text = File.ReadAllText(file);
            Assert.DoesNotContain("old", text.Substring(0, 10));
            Assert.Contains("<Worksheet ss:Name=\"Units\">", text);
            // Two rows: the header and one data row.
            Assert.Contains("ss:ExpandedRowCount=\"2\"", text);
            Assert.Contains("<Cell ss:StyleID=\"s21\"><Data ss:Type=\"String\">Fighter</Data></Cell>", text);
            // Splitting on "<Row>" gives one piece more than there are occurrences, so 3 pieces
            // mean 2 rows.
            Assert.Equal(2, text.Split(new[] { "<Row>" }, System.StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ExportOfAnEmptyTableWritesNothing()
        {
            string file = Path.Combine(Path.GetTempPath(), "aiwar-export-empty.xml");
            // A file left over from an earlier run would fail the assertion even though the export
            // wrote nothing.
            if (File.Exists(file))
                File.Delete(file);
            ExcelExport.ExportExcel(file, new ExcelDataTable());
            Assert.False(File.Exists(file));
        }
    }
}
