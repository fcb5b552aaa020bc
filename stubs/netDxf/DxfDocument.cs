// Stand-in for the netDxf library (DXF writing): a drawing whose entities are saved as an ASCII DXF file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using netDxf.Entities;

namespace netDxf
{
    public class DxfDocument
    {
        readonly List<EntityObject> entities = new List<EntityObject>();

        public void AddEntity(IEnumerable<EntityObject> items)
        {
            foreach (var item in items)
                if (item != null) entities.Add(item);
        }

        // Writes the drawing; false when the path is empty or the file cannot be written.
        public bool Save(string file)
        {
            if (string.IsNullOrWhiteSpace(file)) return false;
            var w = new DxfWriter();
            foreach (var e in entities) e.Write(w);
            if (w.MinX > w.MaxX) { w.MinX = w.MinY = 0; w.MaxX = w.MaxY = 0; }

            var doc = new StringBuilder();
            w.Out = doc;
            w.Pair(0, "SECTION");
            w.Pair(2, "HEADER");
            w.Pair(9, "$ACADVER");
            // The file declares the R12 format (AC1009) and always uses one fixed set of tables.
            // The netDxf library itself writes DXF 2000 or later.
            w.Pair(1, "AC1009");
            w.Pair(9, "$DWGCODEPAGE");
            w.Pair(3, "ANSI_1252");
            w.Pair(9, "$INSBASE");
            w.Pair(10, 0.0); w.Pair(20, 0.0); w.Pair(30, 0.0);
            w.Pair(9, "$EXTMIN");
            w.Pair(10, w.MinX); w.Pair(20, w.MinY); w.Pair(30, 0.0);
            w.Pair(9, "$EXTMAX");
            w.Pair(10, w.MaxX); w.Pair(20, w.MaxY); w.Pair(30, 0.0);
            w.Pair(0, "ENDSEC");
            WriteTables(w);
            w.Pair(0, "SECTION");
            w.Pair(2, "BLOCKS");
            doc.Append(w.Blocks);
            w.Pair(0, "ENDSEC");
            w.Pair(0, "SECTION");
            w.Pair(2, "ENTITIES");
            doc.Append(w.Entities);
            w.Pair(0, "ENDSEC");
            w.Pair(0, "EOF");
            try
            {
                File.WriteAllText(file, doc.ToString(), Encoding.ASCII);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        static void WriteTables(DxfWriter w)
        {
            w.Pair(0, "SECTION");
            w.Pair(2, "TABLES");
            w.Pair(0, "TABLE"); w.Pair(2, "LTYPE"); w.Pair(70, 1);
            w.Pair(0, "LTYPE"); w.Pair(2, "CONTINUOUS"); w.Pair(70, 0); w.Pair(3, "Solid line");
            w.Pair(72, 65); w.Pair(73, 0); w.Pair(40, 0.0);
            w.Pair(0, "ENDTAB");
            w.Pair(0, "TABLE"); w.Pair(2, "LAYER"); w.Pair(70, 1);
            w.Pair(0, "LAYER"); w.Pair(2, "0"); w.Pair(70, 0); w.Pair(62, 7); w.Pair(6, "CONTINUOUS");
            w.Pair(0, "ENDTAB");
            w.Pair(0, "TABLE"); w.Pair(2, "STYLE"); w.Pair(70, 1);
            w.Pair(0, "STYLE"); w.Pair(2, "STANDARD"); w.Pair(70, 0); w.Pair(40, 0.0); w.Pair(41, 1.0);
            w.Pair(50, 0.0); w.Pair(71, 0); w.Pair(42, 0.2); w.Pair(3, "txt"); w.Pair(4, "");
            w.Pair(0, "ENDTAB");
            w.Pair(0, "TABLE"); w.Pair(2, "DIMSTYLE"); w.Pair(70, 1);
            w.Pair(0, "DIMSTYLE"); w.Pair(2, "STANDARD"); w.Pair(70, 0);
            w.Pair(41, LinearDimension.ArrowSize); w.Pair(140, LinearDimension.TextHeight);
            w.Pair(0, "ENDTAB");
            w.Pair(0, "ENDSEC");
        }
    }
}
