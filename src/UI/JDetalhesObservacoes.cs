/*
 * Fills a popup grid with one row per student observation: school year, class name, a risk icon
 * and a risk label. Rows that cannot be assessed show "Não apurável" and a details icon instead.
 * Those rows also keep their Info text in the row Tag. Clicking the details cell reads that Tag
 * back and shows it as a warning message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;
using galnevex.OPSE.Entities;
using InovarMais.Core.Web;
using InovarServices.EnsinoBasico;
using InovarAlunos.EmbeddedResources;
using EnsinoBasico;

namespace galnevex.OPSE.UI
{
    public partial class JDetalhesObservacoes : FormBase
    {
        public JDetalhesObservacoes()
        {
            InitializeComponent();
        }

        public void Populate(List<OPSE_ObservacoesAluno> obs)
        {
            // The grid is cleared before the null/empty check, so a later call with no data leaves
            // the grid empty rather than showing stale rows.
            dg.Clear();
            if (obs == null || !obs.Any()) return;
            var iCircValorMin = MyResources.GetIcon(MyResourcesIcons.OPSE__circ_valor_min);
            var iCircValorMed = MyResources.GetIcon(MyResourcesIcons.OPSE__circ_valor_med);
            var iCircValorMax = MyResources.GetIcon(MyResourcesIcons.OPSE__circ_valor_max);
            var iCircValorMaximo = MyResources.GetIcon(MyResourcesIcons.circ_valor_maximo);
            var iDados = MyResources.GetIcon(MyResourcesIcons.Dados);
            foreach (var ob in obs)
            {
                var idx = dg.Rows.Add();
                var row = dg.Rows[idx];
                // Builds the label from the next year's number with its first two characters
                // dropped. For a four-digit year, the label therefore ends in that next year's
                // last two digits.
                row.Cells[colAno.Index].Value = string.Format("{0}/{1}", ob.AnoLetivo, (ob.AnoLetivo + 1).ToString().Substring(2));
                row.Cells[colTurma.Index].Value = new TurmaService().DaNomeTurmaComAno(ob.IdTurma);
                // Apuravel is checked first, then the codes in the order A, C, B. Any other code,
                // including an empty one, falls through to "Risco baixo".
                if (!ob.Apuravel)
                {
                    row.Cells[colIcon.Index].Value = null;
                    row.Cells[colDescricao.Index].Value = "Não apurável";
                    row.Cells[colDescricao.Index].ToolTipText = ob.Info;
                    row.Cells[colDetalhes.Index].Value = iDados;
                    dg.Rows[idx].Tag = ob.Info;
                }
                else if (ob.IsExcelencia())
                {
                    row.Cells[colIcon.Index].Value = iCircValorMaximo;
                    row.Cells[colDescricao.Index].Value = "Excelência";
                }
                else if (ob.IsRiscoElevado())
                {
                    row.Cells[colIcon.Index].Value = iCircValorMin;
                    row.Cells[colDescricao.Index].Value = "Risco elevado";
                }
                else if (ob.IsRiscoModerado())
                {
                    row.Cells[colIcon.Index].Value = iCircValorMed;
                    row.Cells[colDescricao.Index].Value = "Risco moderado";
                }
                else
                {
                    row.Cells[colIcon.Index].Value = iCircValorMax;
                    row.Cells[colDescricao.Index].Value = "Risco baixo";
                }
            }
        }

        private void dg_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dg.SkipCellClick(e)) return;
            if (e.ColumnIndex != colDetalhes.Index) return;
            // Only non-assessable rows get a Tag, so clicks on any other row stop here.
            if (dg.Rows[e.RowIndex].Tag == null) return;
            // The "as" cast yields null for a non-string Tag, so no message is shown in that case.
            string s = dg.Rows[e.RowIndex].Tag as string;
            if (s != null) MyMsg.W(s);
        }

    }
}
