// Stand-in for the host's EnsinoBasico UI helpers: grid and panel extensions, the xlsx export (MiniExcel) and the roll sort.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Gizmox.WebGUI.Forms;
using InovarMais.Core.Shared;
using InovarServices.GLOBAL_;
using MiniExcelLibs;
using MiniExcelLibs.OpenXml;

namespace EnsinoBasico
{
    public static class UiExtensions
    {
        private const string NoDataName = "lblNoData";

        public static void Clear(this DataGridView grid)
        {
            grid.Rows.Clear();
        }

        /// <summary>
        /// Verdadeiro para um clique no cabeçalho ou fora das linhas e colunas.
        /// </summary>
        public static bool SkipCellClick(this DataGridView grid, DataGridViewCellEventArgs e)
        {
            return e.RowIndex < 0 || e.RowIndex >= grid.Rows.Count || e.ColumnIndex < 0 || e.ColumnIndex >= grid.Columns.Count;
        }

        public static void SetNoData(this Panel panel, string text, ContentAlignment alignment)
        {
            panel.RemoveNoData();
            panel.Controls.Add(new Label(text) { Name = NoDataName, TextAlign = alignment, Dock = DockStyle.Fill });
        }

        public static void RemoveNoData(this Panel panel)
        {
            panel.Controls.RemoveAll(c => c.Name == NoDataName);
        }

        /// <summary>
        /// O xlsx da tabela, com uma linha de cabeçalho com os nomes das colunas.
        /// </summary>
        public static byte[] ExportToNewXLSXByteArrayExcel(DataTable dt, bool autoFilter)
        {
            using (var stream = new MemoryStream())
            {
                stream.SaveAs(dt, configuration: new OpenXmlConfiguration { AutoFilter = autoFilter });
                return stream.ToArray();
            }
        }
    }

    public static class Utils
    {
        /// <summary>
        /// A mesma ordenação, com as opções da escola.
        /// </summary>
        public static void SetStudentsSorted<T>(ref List<T> list, Func<T, string> name, Func<T, int> classNumber, Func<T, int> processNumber)
        {
            var config = ApplicationHelper.GetFromApplication().Config;
            UtilService.SetStudentsSorted(ref list, name, classNumber, processNumber, config.OrdenarPautaAlfabeticamente, config.NumPautaTurmaProcesso);
        }
    }
}
