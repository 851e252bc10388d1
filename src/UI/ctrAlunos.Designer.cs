using System.Globalization;
using Gizmox.WebGUI.Forms;

namespace galnevex.OPSE.UI
{
    partial class ctrAlunos
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Visual WebGui UserControl Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Gizmox.WebGUI.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new Gizmox.WebGUI.Forms.DataGridViewCellStyle();
            Gizmox.WebGUI.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new Gizmox.WebGUI.Forms.DataGridViewCellStyle();
            this.dg = new Gizmox.WebGUI.Forms.DataGridView();
            this.colSemaforo = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
            this.colProcesso = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
            this.colNome = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
            this.colApuradoEm = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
            this.colDetalhes = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
            this.pnlContent = new Gizmox.WebGUI.Forms.Panel();
            this.pnlLegenda = new Gizmox.WebGUI.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.dg)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // dg
            // 
            this.dg.AllowDrag = false;
            this.dg.ColumnHeadersHeightSizeMode = Gizmox.WebGUI.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dg.Columns.AddRange(new Gizmox.WebGUI.Forms.DataGridViewColumn[] {
            this.colSemaforo,
            this.colProcesso,
            this.colNome,
            this.colApuradoEm,
            this.colDetalhes});
            this.dg.CustomTemplate = "TemporarioNovoStyle";
            this.dg.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
            this.dg.Location = new System.Drawing.Point(0, 0);
            this.dg.Name = "dg";
            this.dg.ReadOnly = true;
            this.dg.RowTemplate.DefaultCellStyle.FormatProvider = new CultureInfo("pt-PT");
            this.dg.SelectionMode = Gizmox.WebGUI.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dg.Size = new System.Drawing.Size(460, 333);
            this.dg.TabIndex = 0;
            this.dg.UseInternalPaging = false;
            this.dg.CellClick += new Gizmox.WebGUI.Forms.DataGridViewCellEventHandler(this.dg_CellClick);
            // 
            // colSemaforo
            // 
            this.colSemaforo.HeaderText = " ";
            this.colSemaforo.Name = "colSemaforo";
            this.colSemaforo.ReadOnly = true;
            this.colSemaforo.Width = 35;
            // 
            // colProcesso
            // 
            dataGridViewCellStyle1.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.FormatProvider = new CultureInfo("pt-PT");
            this.colProcesso.DefaultCellStyle = dataGridViewCellStyle1;
            this.colProcesso.HeaderText = "Processo";
            this.colProcesso.Name = "colProcesso";
            this.colProcesso.ReadOnly = true;
            this.colProcesso.Width = 70;
            // 
            // colNome
            // 
            this.colNome.AutoSizeMode = Gizmox.WebGUI.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colNome.HeaderText = "Nome";
            this.colNome.MinimumWidth = 100;
            this.colNome.Name = "colNome";
            this.colNome.ReadOnly = true;
            // 
            // colApuradoEm
            // 
            dataGridViewCellStyle2.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.FormatProvider = new CultureInfo("pt-PT");
            this.colApuradoEm.DefaultCellStyle = dataGridViewCellStyle2;
            this.colApuradoEm.HeaderText = "Apurado em";
            this.colApuradoEm.Name = "colApuradoEm";
            this.colApuradoEm.ReadOnly = true;
            this.colApuradoEm.Width = 90;
            // 
            // colDetalhes
            // 
            this.colDetalhes.HeaderText = " ";
            this.colDetalhes.Name = "colDetalhes";
            this.colDetalhes.ReadOnly = true;
            this.colDetalhes.Width = 25;
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.dg);
            this.pnlContent.Controls.Add(this.pnlLegenda);
            this.pnlContent.Dock = Gizmox.WebGUI.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(460, 360);
            this.pnlContent.TabIndex = 1;
            // 
            // pnlLegenda
            // 
            this.pnlLegenda.Dock = Gizmox.WebGUI.Forms.DockStyle.Bottom;
            this.pnlLegenda.Location = new System.Drawing.Point(0, 333);
            this.pnlLegenda.Margin = new Gizmox.WebGUI.Forms.Padding(2);
            this.pnlLegenda.Name = "pnlLegenda";
            this.pnlLegenda.Size = new System.Drawing.Size(460, 22);
            this.pnlLegenda.TabIndex = 1;
            // 
            // ctrAlunos
            // 
            this.Controls.Add(this.pnlContent);
            this.Size = new System.Drawing.Size(460, 360);
            this.Text = "ctrAlunos";
            ((System.ComponentModel.ISupportInitialize)(this.dg)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Gizmox.WebGUI.Forms.DataGridView dg;
        private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn colProcesso;
        private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn colNome;
        private Gizmox.WebGUI.Forms.Panel pnlContent;
        private Gizmox.WebGUI.Forms.DataGridViewImageColumn colSemaforo;
        private Gizmox.WebGUI.Forms.FlowLayoutPanel pnlLegenda;
        private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn colApuradoEm;
        private Gizmox.WebGUI.Forms.DataGridViewImageColumn colDetalhes;
    }
}
