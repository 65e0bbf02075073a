/*
 * Writes a table of text cells to disk as an XML spreadsheet that Excel can open. Callers build an
 * ExcelDataTable, add rows with AddRow and cells with AddCell, and give each cell its text and the
 * ID of a style. ExportExcel then turns the whole table into one XML string and writes it in a
 * single call. The string holds fixed workbook settings, a fixed style list, one worksheet named
 * after the table, and frozen panes. Nothing is written for a table with no rows.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// Has no state; its one method takes everything it needs from the file name and the table
    /// passed in.
    /// </summary>
    public class ExcelExport
    {
        /// <summary>
        /// The function to generate an Excel file for a potentially infinite length data table
        /// </summary>
        public static void ExportExcel(string FileName, ExcelDataTable Table)
        {
            // An empty table returns before the old file is touched, so an earlier export at the
            // same path stays in place.
            if (Table.Rows.Count == 0)
            {
                return;
            }
            // The existing file is removed because the write below appends; without the delete, a
            // second export would add a second workbook after the first and make the XML invalid.
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
            // The whole document is built in memory first, so the file is written only once, after
            // the text is complete; a very large table means a correspondingly large string.
            StringBuilder Text = new StringBuilder();
            // The XML declaration and the mso-application processing instruction mark the file as
            // a spreadsheet. The namespaces declared on Workbook are the ones the ss, o, x and
            // html prefixes below rely on, and the document properties and window size are fixed
            // values. The Styles block that follows defines the style IDs that cells may refer to.
            Text.Append("<?xml version=\"1.0\"?>" + Environment.NewLine
                + "<?mso-application progid=\"Excel.Sheet\"?>" + Environment.NewLine
                + "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"" + Environment.NewLine
                + " xmlns:o=\"urn:schemas-microsoft-com:office:office\"" + Environment.NewLine
                + " xmlns:x=\"urn:schemas-microsoft-com:office:excel\"" + Environment.NewLine
                + " xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"" + Environment.NewLine
                + " xmlns:html=\"http://www.w3.org/TR/REC-html40\">" + Environment.NewLine
                + " <DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">" + Environment.NewLine
                + "  <Author>Example Studio</Author>" + Environment.NewLine
                + "  <LastAuthor>Example Studio</LastAuthor>" + Environment.NewLine
                + "  <Created>2009-01-10T16:05:55Z</Created>" + Environment.NewLine
                + "  <LastSaved>2009-01-10T16:06:48Z</LastSaved>" + Environment.NewLine
                + "  <Version>11.9999</Version>" + Environment.NewLine
                + " </DocumentProperties>" + Environment.NewLine
                + " <ExcelWorkbook xmlns=\"urn:schemas-microsoft-com:office:excel\">" + Environment.NewLine
                + "  <WindowHeight>8580</WindowHeight>" + Environment.NewLine
                + "  <WindowWidth>11340</WindowWidth>" + Environment.NewLine
                + "  <WindowTopX>120</WindowTopX>" + Environment.NewLine
                + "  <WindowTopY>15</WindowTopY>" + Environment.NewLine
                + "  <ProtectStructure>False</ProtectStructure>" + Environment.NewLine
                + "  <ProtectWindows>False</ProtectWindows>" + Environment.NewLine
                + " </ExcelWorkbook>" + Environment.NewLine);

            // Export Code 
            Text.Append(" <Styles>" + Environment.NewLine +
                        "  <Style ss:ID=\"Default\" ss:Name=\"Normal\">" + Environment.NewLine +
                        "   <Alignment ss:Vertical=\"Bottom\"/>" + Environment.NewLine +
                        "   <Borders/>" + Environment.NewLine +
                        "   <Font/>" + Environment.NewLine +
                        "   <Interior/>" + Environment.NewLine +
                        "   <NumberFormat/>" + Environment.NewLine +
                        "   <Protection/>" + Environment.NewLine +
                        "  </Style>" + Environment.NewLine +
                        "  <Style ss:ID=\"s21\">" + Environment.NewLine +
                        "   <Alignment ss:Vertical=\"Bottom\" ss:WrapText=\"1\"/>" + Environment.NewLine +
                        "   <Borders>" + Environment.NewLine +
                        "    <Border ss:Position=\"Bottom\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Left\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Right\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Top\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "   </Borders>" + Environment.NewLine +
                        "   <Font x:Family=\"Swiss\" ss:Size=\"8\"/>" + Environment.NewLine +
                        "   <NumberFormat ss:Format=\"#,##0.00_);[Red]\\(#,##0.00\\)\"/>" + Environment.NewLine +
                        "  </Style>" + Environment.NewLine +
                        "  <Style ss:ID=\"s22\">" + Environment.NewLine +
                        "   <Alignment ss:Vertical=\"Bottom\" ss:WrapText=\"1\"/>" + Environment.NewLine +
                        "   <Borders>" + Environment.NewLine +
                        "    <Border ss:Position=\"Bottom\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Left\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Right\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Top\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "   </Borders>" + Environment.NewLine +
                        "   <Font x:Family=\"Swiss\" ss:Size=\"8\" ss:Bold=\"1\"/>" + Environment.NewLine +
                        "  </Style>" + Environment.NewLine +
                        "  <Style ss:ID=\"s23\">" + Environment.NewLine +
                        "   <Alignment ss:Horizontal=\"Right\" ss:Vertical=\"Bottom\" ss:WrapText=\"1\"/>" + Environment.NewLine +
                        "   <Borders>" + Environment.NewLine +
                        "    <Border ss:Position=\"Bottom\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Left\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Right\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Top\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "   </Borders>" + Environment.NewLine +
                        "   <Font x:Family=\"Swiss\" ss:Size=\"8\"/>" + Environment.NewLine +
                        "   <NumberFormat ss:Format=\"#,##0.00_);[Red]\\(#,##0.00\\)\"/>" + Environment.NewLine +
                        "  </Style>" + Environment.NewLine +
                        "  <Style ss:ID=\"s26\">" + Environment.NewLine +
                        "   <Alignment ss:Horizontal=\"Right\" ss:Vertical=\"Bottom\" ss:WrapText=\"1\"/>" + Environment.NewLine +
                        "   <Borders>" + Environment.NewLine +
                        "    <Border ss:Position=\"Bottom\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Left\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Right\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Top\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "   </Borders>" + Environment.NewLine +
                        "   <Font x:Family=\"Swiss\" ss:Size=\"8\"/>" + Environment.NewLine +
                        "   <Interior ss:Color=\"#C0C0C0\" ss:Pattern=\"Solid\"/>" + Environment.NewLine +
                        "   <NumberFormat ss:Format=\"#,##0.00_);[Red]\\(#,##0.00\\)\"/>" + Environment.NewLine +
                        "  </Style>" + Environment.NewLine +
                        "  <Style ss:ID=\"s27\">" + Environment.NewLine +
                        "   <Alignment ss:Vertical=\"Bottom\" ss:WrapText=\"1\"/>" + Environment.NewLine +
                        "   <Borders>" + Environment.NewLine +
                        "    <Border ss:Position=\"Bottom\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Left\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Right\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "    <Border ss:Position=\"Top\" ss:LineStyle=\"Continuous\" ss:Weight=\"1\"" + Environment.NewLine +
                        "     ss:Color=\"#000000\"/>" + Environment.NewLine +
                        "   </Borders>" + Environment.NewLine +
                        "   <Font x:Family=\"Swiss\" ss:Size=\"8\" ss:Bold=\"1\"/>" + Environment.NewLine +
                        "   <Interior ss:Color=\"#C0C0C0\" ss:Pattern=\"Solid\"/>" + Environment.NewLine +
                        "   <NumberFormat ss:Format=\"#,##0.00_);[Red]\\(#,##0.00\\)\"/>" + Environment.NewLine +
                        "  </Style>" + Environment.NewLine +
                        " </Styles>" + Environment.NewLine);

            // The column count comes from the first row only, so every row is expected to have
            // that many cells; Rows[0] exists because of the empty check above.
            int NumColumns = Table.Rows[0].Cells.Count;
            // Both counts go into ExpandedColumnCount and ExpandedRowCount, which declare the size
            // of the table that the Row and Cell elements fill.
            int NumRows = Table.Rows.Count;

            // TableName goes into the ss:Name attribute without escaping, so it must not contain
            // quotes, angle brackets or ampersands.
            Text.Append(" <Worksheet ss:Name=\"" + Table.TableName + "\">"
                + Environment.NewLine
                + "  <Table ss:ExpandedColumnCount=\"" + NumColumns + "\" ss:ExpandedRowCount=\"" + NumRows + "\" x:FullColumns=\"1\""
                + Environment.NewLine
                + "   x:FullRows=\"1\">" + Environment.NewLine);
            // Emits Column elements for indexes 1 through NumColumns minus 1; with three columns
            // that is indexes 1 and 2.
            for (int i = 1; i < NumColumns; i++)
            {
                // Every listed column gets the same fixed width of 60, and text longer than that
                // wraps inside the cell for the styles that set WrapText.
                Text.Append("   <Column ss:Index=\"" + i + "\" ss:Width=\"60\"/>" + Environment.NewLine);
            }
            // Rows and cells are written in list order, one Row per ExcelDataRow and one Cell per
            // ExcelDataCell, with no Index attributes, so position in the lists decides position
            // in the sheet.
            foreach (ExcelDataRow Row in Table.Rows)
            {
                // Each row opens and closes its own Row element, so an ExcelDataRow with no cells
                // still produces an empty row.
                Text.Append("   <Row>" + Environment.NewLine);
                foreach (ExcelDataCell Cell in Row.Cells)
                {
                    // The opening Cell tag is built from three appends so that the style ID lands
                    // between the quotes.
                    Text.Append("    <Cell ss:StyleID=\"");
                    // The style ID is inserted as given, so it should be one of the IDs defined
                    // above: Default, s21 (bordered and wrapped), s22 (bold), s23 (right aligned),
                    // s26 (right aligned, grey fill) or s27 (bold, grey fill).
                    Text.Append(Cell.Style);
                    Text.Append("\">");
                    
                    // Every cell is typed String, so even numeric text such as "12" is stored as
                    // text in the sheet.
                    Text.Append("<Data ss:Type=\"String\">");
                    // SecurityElement.Escape replaces angle brackets, ampersands, quotes and
                    // apostrophes with XML entities, so these characters in cell text appear as
                    // literal characters in the sheet; a null Text yields null, which Append adds
                    // as nothing.
                    Text.Append(System.Security.SecurityElement.Escape(Cell.Text));
                    // Closes Data and Cell together, so each cell holds exactly one Data element.
                    Text.Append("</Data></Cell>" + Environment.NewLine);
                }
                Text.Append("   </Row>" + Environment.NewLine);
            }

            // Closes the table and adds worksheet options: print resolution, and a pane split
            // after one row and one column that is frozen, so the first row and first column stay
            // in view while scrolling.
            Text.Append("  </Table>" + Environment.NewLine
                        + "  <WorksheetOptions xmlns=\"urn:schemas-microsoft-com:office:excel\">" + Environment.NewLine
                        + "   <Print>" + Environment.NewLine
                        + "    <ValidPrinterInfo/>" + Environment.NewLine
                        + "    <HorizontalResolution>600</HorizontalResolution>" + Environment.NewLine
                        + "    <VerticalResolution>600</VerticalResolution>" + Environment.NewLine
                        + "   </Print>" + Environment.NewLine
                        + "   <Selected/>" + Environment.NewLine
                        + "   <FreezePanes/>" + Environment.NewLine
                        + "   <FrozenNoSplit/>" + Environment.NewLine
                        + "   <SplitHorizontal>1</SplitHorizontal>" + Environment.NewLine
                        + "   <TopRowBottomPane>1</TopRowBottomPane>" + Environment.NewLine
                        + "   <SplitVertical>1</SplitVertical>" + Environment.NewLine
                        + "   <LeftColumnRightPane>1</LeftColumnRightPane>" + Environment.NewLine
                        + "   <ActivePane>0</ActivePane>" + Environment.NewLine
                        + "   <Panes>" + Environment.NewLine
                        + "    <Pane>" + Environment.NewLine
                        + "     <Number>3</Number>" + Environment.NewLine
                        + "    </Pane>" + Environment.NewLine
                        + "    <Pane>" + Environment.NewLine
                        + "     <Number>1</Number>" + Environment.NewLine
                        + "     <ActiveCol>1</ActiveCol>" + Environment.NewLine
                        + "    </Pane>" + Environment.NewLine
                        + "    <Pane>" + Environment.NewLine
                        + "     <Number>2</Number>" + Environment.NewLine
                        + "    </Pane>" + Environment.NewLine
                        + "    <Pane>" + Environment.NewLine
                        + "     <Number>0</Number>" + Environment.NewLine
                        + "     <ActiveRow>10</ActiveRow>" + Environment.NewLine
                        + "     <ActiveCol>5</ActiveCol>" + Environment.NewLine
                        + "    </Pane>" + Environment.NewLine
                        + "   </Panes>" + Environment.NewLine
                        + "   <ProtectObjects>False</ProtectObjects>" + Environment.NewLine
                        + "   <ProtectScenarios>False</ProtectScenarios>" + Environment.NewLine
                        + "  </WorksheetOptions>" + Environment.NewLine
                        + " </Worksheet>" + Environment.NewLine
                        + "</Workbook>" + Environment.NewLine);

            // Because the file was deleted above, AppendAllText creates it afresh and writes the
            // whole document in one call; I/O errors surface as exceptions from this call.
            File.AppendAllText(FileName, Text.ToString());

        }
    }

    /// <summary>
    /// Holds the rows of one worksheet; TableName becomes the sheet name.
    /// </summary>
    public class ExcelDataTable
    {
        public string TableName;

        /// <summary>
        /// Creates an empty row, adds it to the end of Rows and returns it so the caller can add
        /// cells; rows appear in the sheet in the order they were added.
        /// </summary>
        public ExcelDataRow AddRow()
        {
            ExcelDataRow NewRow = new ExcelDataRow();
            this.Rows.Add(NewRow);
            return NewRow;
        }

        /// <summary>
        /// Public and initialized here, so callers can also add rows directly; ExportExcel takes
        /// the column count from the first row in this list.
        /// </summary>
        public List<ExcelDataRow> Rows = new List<ExcelDataRow>();
    }

    public class ExcelDataRow
    {
        /// <summary>
        /// Creates a cell with the given text and style ID, appends it after the existing cells and
        /// returns it.
        /// </summary>
        public ExcelDataCell AddCell(string Text, string Style)
        {
            ExcelDataCell NewCell = new ExcelDataCell(Text, Style);
            this.Cells.Add(NewCell);
            return NewCell;
        }

        /// <summary>
        /// Cells in left-to-right order, as ExportExcel writes them.
        /// </summary>
        public List<ExcelDataCell> Cells = new List<ExcelDataCell>();
    }

    /// <summary>
    /// Holds one cell: Text is escaped on export, and Style is written unchanged as the cell's
    /// style ID.
    /// </summary>
    public class ExcelDataCell
    {
        public string Text;
        public string Style;

        /// <summary>
        /// Stores both values as given, without checking them.
        /// </summary>
        public ExcelDataCell(string Text, string Style)
        {
            this.Text = Text;
            this.Style = Style;
        }
    }

}
