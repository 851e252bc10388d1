/*
 * Lists the classes of a school year that have flagged students, one grid row per class with its
 * percentages, and shows the students of the selected class in a detail panel on the right.
 * Populate must be called first: it stores the year, the school identifier and the privacy flag in
 * fields that class selection, recalculation and Excel export all reuse later. Recalculation and
 * export run their work inside an ASyncTask. The completion callback then either repopulates the
 * grid or sends the generated file.
 */
using EnsinoBasico;
using Gizmox.WebGUI.Forms;
using InovarMais.Core.Shared;
using InovarMais.Core.Web;
using InovarServices;
using InovarServices.DALDTOs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace galnevex.OPSE.UI
{
    public class ctrMonitorizacao : UserControlBase
    {
        private int _anoLetivo;
        private ctrAlunos _ctrAlunos;
        /// <summary>
        /// When true, hides the recalculation button and is passed on to the student list and to
        /// the Excel export.
        /// </summary>
        private bool _omitirDadosPessoais;
        private DataGridView dg;
        private DataGridViewTextBoxColumn colAno;
        private DataGridViewTextBoxColumn colTurma;
        private Panel pnlTurmas;
        private Panel pnlContent;
        private Button btnCalcularAno;
        private DataGridViewTextBoxColumn colPercentObs;
        private DataGridViewTextBoxColumn colPercentSucesso;
        private DataGridViewTextBoxColumn colRiscoElevado;
        private Panel pnlContentDetails;
        private Panel pnlContentHeader;
        private Label lblContentTitle;
        private DataGridViewTextBoxColumn colScroll;
        private Panel pnlInfo;
        private DataGridViewTextBoxColumn colRiscoModerado;
        internal Button btnExcel;
        private ToolTip toolTip1;

        private string _nifEscola = "";

        private System.ComponentModel.IContainer components = null;

        public ctrMonitorizacao()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Each row's Tag holds its DTOTurmas so that dg_CellClick
        /// can recover the class. The first class added is shown at once; if none qualified, the
        /// info dialog opens instead.
        /// </summary>
        public void Populate(int anoLetivo, string nifEscola, bool omitirDadosPessoais = false)
        {
            _anoLetivo = anoLetivo;
            _nifEscola = nifEscola;
            _omitirDadosPessoais = omitirDadosPessoais;

            this.btnCalcularAno.Visible = !_omitirDadosPessoais;

            ClearGrid(this.dg);
            List<DTOTurmas> turmas = DataService.GetTurmas(anoLetivo);
            DTOTurmas firstTurma = null;
            foreach (var turma in turmas)
            {
                var totais = AnaliseService.GetTotaisTurma(turma.PK_Turma);
                // Classes with no flagged students get no row at all.
                if (totais.TotalSinalizados <= 0) continue;
                // The values are passed in the same order as the grid's columns (year, class,
                // flagged, excellence, moderate risk, high risk); the trailing scroll column is
                // left empty.
                int idx = dg.Rows.Add(turma.NomeAnoEscolarFinal, turma.NomeTurma, totais.GetPercentAsString(totais.TotalSinalizados), totais.GetPercentAsString(totais.TotalExcelencia), totais.GetPercentAsString(totais.TotalRiscoModerado), totais.GetPercentAsString(totais.TotalRiscoElevado));
                dg.Rows[idx].Tag = turma;
                if (firstTurma == null) firstTurma = turma;
            }
            if (firstTurma != null)
                ShowAlunosTurma(firstTurma);
            else
                ShowInfo();
        }

        /// <summary>
        /// Creates the student list on first use only, docks it into the details panel, and reuses
        /// that same instance for every class after that.
        /// </summary>
        private void CheckCtrAlunos()
        {
            if (_ctrAlunos == null)
            {
                _ctrAlunos = new ctrAlunos {Dock = DockStyle.Fill};
                pnlContentDetails.Controls.Add(_ctrAlunos);
            }
        }

        /// <summary>
        /// Ends any edit and clears the selection before removing the rows, so that no row is still
        /// in an active state when the rows are cleared.
        /// </summary>
        private void ClearGrid(DataGridView grid)
        {
            grid.Update();
            grid.EndEdit();
            grid.ClearSelection();
            grid.Rows.Clear();
            grid.Update();
        }

        private void dg_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (UiExtensions.SkipCellClick(dg, e)) return;
            // Rows are only ever added by Populate, which always sets Tag, so the cast gets the
            // class of the clicked row.
            DTOTurmas turma =(DTOTurmas) dg.Rows[e.RowIndex].Tag;
            ShowAlunosTurma(turma);
        }

        private void ShowAlunosTurma(DTOTurmas turma)
        {
            CheckCtrAlunos();
            this.lblContentTitle.Text = "Turma: " + turma.NomeTurmaComNomeAnoEscolar;
            _ctrAlunos.Populate(turma.PK_Turma, false, _omitirDadosPessoais);

        }

        private void btnCalcularAno_Click(object sender, EventArgs e)
        {
            string msg = "Ao avançar os coeficientes \"OPSE\" serão apurados para os alunos do 5º ano de {0}/{1}. " + Environment.NewLine +
                         "Se já foram apurados antes, serão descartados e recalculados com os dados atuais. " + Environment.NewLine +
                         "Quer continuar?";
            // For example, _anoLetivo 2023 gives "2023/24": "2024".Substring(2) yields "24".
            msg = string.Format(msg, _anoLetivo.ToString(), ((_anoLetivo + 1).ToString()).Substring(2));
            // Calcular runs only if the user answers yes.
            MyMsg.YN(msg , () => Calcular());
        }

        private void Calcular()
        {
            var task = new ASyncTask(300, "", null);

            ValidationResult res = null;
            // res is assigned in the background delegate and read in the completion delegate. A
            // null result or a blank message shows no warning, but the grid is still refreshed.
            task.Run(() =>
            {
                Calculador calc = new Calculador();
                res = calc.CalculaAnoLetivo(_anoLetivo, _nifEscola);
            }, () =>
            {
                if (res != null)
                {
                    if (!string.IsNullOrWhiteSpace(res.Message))
                        MyMsg.W(res.Message);
                }
                // Calcular is only reachable while the button is visible, which means the privacy
                // flag is false; the default argument therefore keeps that same value.
                Populate(_anoLetivo, _nifEscola);
            });
        }

        private void pnlInfo_Click(object sender, EventArgs e)
        {
            ShowInfo();
        }

        private void ShowInfo()
        {
            string msg = Calculador.GetInfoFuncionalidade(true);
            MyMsg.W(msg, "Informação", null, 400, 400);
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // The ordering options are read before the task starts, then captured by the
            // background delegate.
            var ctx = ApplicationHelper.GetFromApplication();
            bool ordemAlfa = ctx.Config.OrdenarPautaAlfabeticamente;
            bool ordemProcesso = ctx.Config.NumPautaTurmaProcesso;

            var task = new ASyncTask(300, "", null);

            byte[] res = null;
            task.Run(() =>
            {
                res = DataService.ExportToExcel(_anoLetivo, ordemAlfa, ordemProcesso, _omitirDadosPessoais);
            }, () =>
            {
                // The file name is built as "OPSE_" followed by the year name that DataService
                // builds, plus the .xlsx extension.
                SendFile(res, string.Format("OPSE_{0}.xlsx", DataService.BuildNomeAnoLetivo(_anoLetivo)) , DownloadContentType.Excel);
            });

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the class grid in the left panel, and on the right a header holding the title,
        /// export, recalculation and info controls above the details panel that ctrAlunos fills.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle styleAno = new DataGridViewCellStyle();
            DataGridViewCellStyle styleTurma = new DataGridViewCellStyle();
            DataGridViewCellStyle stylePercentObs = new DataGridViewCellStyle();
            DataGridViewCellStyle stylePercentSucesso = new DataGridViewCellStyle();
            DataGridViewCellStyle styleRiscoModerado = new DataGridViewCellStyle();
            DataGridViewCellStyle styleRiscoElevado = new DataGridViewCellStyle();
            this.dg = new DataGridView();
            this.colAno = new DataGridViewTextBoxColumn();
            this.colTurma = new DataGridViewTextBoxColumn();
            this.colPercentObs = new DataGridViewTextBoxColumn();
            this.colPercentSucesso = new DataGridViewTextBoxColumn();
            this.colRiscoModerado = new DataGridViewTextBoxColumn();
            this.colRiscoElevado = new DataGridViewTextBoxColumn();
            this.colScroll = new DataGridViewTextBoxColumn();
            this.btnCalcularAno = new Button();
            this.pnlTurmas = new Panel();
            this.pnlContent = new Panel();
            this.pnlContentDetails = new Panel();
            this.pnlContentHeader = new Panel();
            this.btnExcel = new Button();
            this.pnlInfo = new Panel();
            this.lblContentTitle = new Label();
            this.toolTip1 = new ToolTip();
            ((System.ComponentModel.ISupportInitialize)(this.dg)).BeginInit();
            this.pnlTurmas.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.pnlContentHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // dg
            // 
            this.dg.AllowDrag = false;
            this.dg.ColumnHeadersHeight = 30;
            this.dg.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dg.Columns.AddRange(new DataGridViewColumn[] {
                this.colAno,
                this.colTurma,
                this.colPercentObs,
                this.colPercentSucesso,
                this.colRiscoModerado,
                this.colRiscoElevado,
                this.colScroll});
            this.dg.CustomTemplate = "TemporarioNovoStyle Header35";
            this.dg.Dock = DockStyle.Fill;
            this.dg.Location = new Point(0, 0);
            this.dg.MultiSelect = false;
            this.dg.Name = "dg";
            this.dg.ReadOnly = true;
            this.dg.RowTemplate.DefaultCellStyle.FormatProvider = new CultureInfo("pt-PT");
            this.dg.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dg.Size = new Size(367, 587);
            this.dg.TabIndex = 0;
            this.dg.UseInternalPaging = false;
            this.dg.CellClick += new DataGridViewCellEventHandler(this.dg_CellClick);
            // 
            // colAno
            // 
            styleAno.Alignment = DataGridViewContentAlignment.MiddleCenter;
            styleAno.FormatProvider = new CultureInfo("pt-PT");
            this.colAno.DefaultCellStyle = styleAno;
            this.colAno.HeaderText = "Ano";
            this.colAno.Name = "colAno";
            this.colAno.ReadOnly = true;
            this.colAno.Width = 40;
            // 
            // colTurma
            // 
            styleTurma.Alignment = DataGridViewContentAlignment.MiddleCenter;
            styleTurma.FormatProvider = new CultureInfo("pt-PT");
            this.colTurma.DefaultCellStyle = styleTurma;
            this.colTurma.HeaderText = "Turma";
            this.colTurma.MinimumWidth = 20;
            this.colTurma.Name = "colTurma";
            this.colTurma.ReadOnly = true;
            this.colTurma.Width = 50;
            // 
            // colPercentObs
            // 
            stylePercentObs.Alignment = DataGridViewContentAlignment.MiddleRight;
            stylePercentObs.FormatProvider = new CultureInfo("pt-PT");
            this.colPercentObs.DefaultCellStyle = stylePercentObs;
            this.colPercentObs.HeaderText = "Apurados";
            this.colPercentObs.Name = "colPercentObs";
            this.colPercentObs.ReadOnly = true;
            this.colPercentObs.Width = 70;
            // 
            // colPercentSucesso
            // 
            stylePercentSucesso.Alignment = DataGridViewContentAlignment.MiddleRight;
            stylePercentSucesso.FormatProvider = new CultureInfo("pt-PT");
            this.colPercentSucesso.DefaultCellStyle = stylePercentSucesso;
            this.colPercentSucesso.HeaderText = "Excelência";
            this.colPercentSucesso.Name = "colPercentSucesso";
            this.colPercentSucesso.ReadOnly = true;
            this.colPercentSucesso.Width = 70;
            // 
            // colRiscoModerado
            // 
            styleRiscoModerado.Alignment = DataGridViewContentAlignment.MiddleRight;
            styleRiscoModerado.FormatProvider = new CultureInfo("pt-PT");
            this.colRiscoModerado.DefaultCellStyle = styleRiscoModerado;
            this.colRiscoModerado.HeaderText = "Risco moderado";
            this.colRiscoModerado.Name = "colRiscoModerado";
            this.colRiscoModerado.ReadOnly = true;
            this.colRiscoModerado.Width = 70;
            // 
            // colRiscoElevado
            // 
            styleRiscoElevado.Alignment = DataGridViewContentAlignment.MiddleRight;
            styleRiscoElevado.FormatProvider = new CultureInfo("pt-PT");
            this.colRiscoElevado.DefaultCellStyle = styleRiscoElevado;
            this.colRiscoElevado.HeaderText = "Risco elevado";
            this.colRiscoElevado.Name = "colRiscoElevado";
            this.colRiscoElevado.ReadOnly = true;
            this.colRiscoElevado.Width = 70;
            // 
            // colScroll
            // 
            this.colScroll.HeaderText = " ";
            this.colScroll.Name = "colScroll";
            this.colScroll.ReadOnly = true;
            this.colScroll.Width = 23;
            // 
            // btnCalcularAno
            // 
            this.btnCalcularAno.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCalcularAno.CustomTemplate = "BtSoTexto";
            this.btnCalcularAno.Location = new Point(41, 3);
            this.btnCalcularAno.Name = "btnCalcularAno";
            this.btnCalcularAno.Size = new Size(226, 23);
            this.btnCalcularAno.TabIndex = 0;
            this.btnCalcularAno.Text = "Apurar todos os resultados do ano letivo";
            this.btnCalcularAno.Click += new EventHandler(this.btnCalcularAno_Click);
            // 
            // pnlTurmas
            // 
            this.pnlTurmas.Controls.Add(this.dg);
            this.pnlTurmas.Dock = DockStyle.Left;
            this.pnlTurmas.Location = new Point(0, 0);
            this.pnlTurmas.Name = "pnlTurmas";
            this.pnlTurmas.Size = new Size(390, 587);
            this.pnlTurmas.TabIndex = 2;
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.pnlContentDetails);
            this.pnlContent.Controls.Add(this.pnlContentHeader);
            this.pnlContent.Dock = DockStyle.Fill;
            this.pnlContent.Location = new Point(367, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(373, 587);
            this.pnlContent.TabIndex = 3;
            // 
            // pnlContentDetails
            // 
            this.pnlContentDetails.Dock = DockStyle.Fill;
            this.pnlContentDetails.DockPadding.Left = 4;
            this.pnlContentDetails.Location = new Point(0, 34);
            this.pnlContentDetails.Name = "pnlContentDetails";
            this.pnlContentDetails.Padding = new Padding(4, 0, 0, 0);
            this.pnlContentDetails.Size = new Size(373, 557);
            this.pnlContentDetails.TabIndex = 1;
            // 
            // pnlContentHeader
            // 
            this.pnlContentHeader.Controls.Add(this.btnExcel);
            this.pnlContentHeader.Controls.Add(this.btnCalcularAno);
            this.pnlContentHeader.Controls.Add(this.pnlInfo);
            this.pnlContentHeader.Controls.Add(this.lblContentTitle);
            this.pnlContentHeader.Dock = DockStyle.Top;
            this.pnlContentHeader.Location = new Point(0, 0);
            this.pnlContentHeader.Name = "pnlContentHeader";
            this.pnlContentHeader.Size = new Size(373, 30);
            this.pnlContentHeader.TabIndex = 0;
            // 
            // btnExcel
            // 
            this.btnExcel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnExcel.CustomTemplate = "BtReportExcel_Style";
            this.btnExcel.Location = new Point(303, 4);
            this.btnExcel.Name = "btnExcel";
            this.btnExcel.Size = new Size(20, 20);
            this.btnExcel.TabIndex = 0;
            this.btnExcel.Text = "Exportar para ficheiro excel";
            this.toolTip1.SetToolTip(this.btnExcel, "Exportar para ficheiro Excel");
            this.btnExcel.Click += new EventHandler(this.btnExcel_Click);
            // 
            // pnlInfo
            // 
            this.pnlInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pnlInfo.Cursor = Cursors.Hand;
            this.pnlInfo.CustomTemplate = "pnlInfo";
            this.pnlInfo.Location = new Point(347, 6);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new Size(16, 16);
            this.pnlInfo.TabIndex = 1;
            this.pnlInfo.Click += new EventHandler(this.pnlInfo_Click);
            // 
            // lblContentTitle
            // 
            this.lblContentTitle.AutoSize = true;
            this.lblContentTitle.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            this.lblContentTitle.Location = new Point(14, 6);
            this.lblContentTitle.Name = "lblContentTitle";
            this.lblContentTitle.Size = new Size(35, 13);
            this.lblContentTitle.TabIndex = 0;
            this.lblContentTitle.Text = " ";
            // 
            // ctrMonitorizacao
            // 
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlTurmas);
            this.Size = new Size(763, 587);
            this.Text = "ctrAlunos";
            ((System.ComponentModel.ISupportInitialize)(this.dg)).EndInit();
            this.pnlTurmas.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.pnlContentHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
