namespace galnevex.OPSE.UI
{
    partial class JDetalhesObservacoes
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Gizmox.WebGUI.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new Gizmox.WebGUI.Forms.DataGridViewCellStyle();
            Gizmox.WebGUI.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new Gizmox.WebGUI.Forms.DataGridViewCellStyle();
            this.dg = new Gizmox.WebGUI.Forms.DataGridView();
            this.colAno = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
            this.colTurma = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
            this.colIcon = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
            this.colDescricao = new Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn();
            this.colDetalhes = new Gizmox.WebGUI.Forms.DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dg)).BeginInit();
            this.SuspendLayout();
            // 
            // dg
            // 
            this.dg.AllowDrag = false;
            this.dg.ColumnHeadersHeightSizeMode = Gizmox.WebGUI.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dg.ColumnHeadersVisible = false;
            this.dg.Columns.AddRange(new Gizmox.WebGUI.Forms.DataGridViewColumn[] {
            this.colAno,
            this.colTurma,
            this.colIcon,
            this.colDescricao,
            this.colDetalhes});
            this.dg.CustomTemplate = "TemporarioNovoStyle";
            this.dg.Dock = Gizmox.WebGUI.Forms.DockStyle.Top;
            this.dg.Location = new System.Drawing.Point(0, 0);
            this.dg.Name = "dg";
            this.dg.RowTemplate.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
            this.dg.Size = new System.Drawing.Size(377, 77);
            this.dg.TabIndex = 0;
            this.dg.CellClick += new Gizmox.WebGUI.Forms.DataGridViewCellEventHandler(this.dg_CellClick);
            // 
            // colAno
            // 
            dataGridViewCellStyle1.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
            this.colAno.DefaultCellStyle = dataGridViewCellStyle1;
            this.colAno.HeaderText = "Ano letivo";
            this.colAno.Name = "colAno";
            this.colAno.ReadOnly = true;
            this.colAno.Width = 80;
            // 
            // colTurma
            // 
            dataGridViewCellStyle2.Alignment = Gizmox.WebGUI.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("pt-PT");
            this.colTurma.DefaultCellStyle = dataGridViewCellStyle2;
            this.colTurma.HeaderText = "Turma";
            this.colTurma.Name = "colTurma";
            this.colTurma.ReadOnly = true;
            this.colTurma.Width = 80;
            // 
            // colIcon
            // 
            this.colIcon.HeaderText = " ";
            this.colIcon.Name = "colIcon";
            this.colIcon.ReadOnly = true;
            this.colIcon.Width = 30;
            // 
            // colDescricao
            // 
            this.colDescricao.AutoSizeMode = Gizmox.WebGUI.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDescricao.HeaderText = " ";
            this.colDescricao.Name = "colDescricao";
            this.colDescricao.ReadOnly = true;
            // 
            // colDetalhes
            // 
            this.colDetalhes.HeaderText = " ";
            this.colDetalhes.Name = "colDetalhes";
            this.colDetalhes.Width = 25;
            // 
            // JDetalhesObservacoes
            // 
            this.Controls.Add(this.dg);
            this.CustomTemplate = "PopUpMove";
            this.FormBorderStyle = Gizmox.WebGUI.Forms.FormBorderStyle.Sizable;
            this.Size = new System.Drawing.Size(377, 77);
            this.Text = "Resultados apurados";
            ((System.ComponentModel.ISupportInitialize)(this.dg)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Gizmox.WebGUI.Forms.DataGridView dg;
        private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn colAno;
        private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn colTurma;
        private Gizmox.WebGUI.Forms.DataGridViewImageColumn colIcon;
        private Gizmox.WebGUI.Forms.DataGridViewTextBoxColumn colDescricao;
        private Gizmox.WebGUI.Forms.DataGridViewImageColumn colDetalhes;
    }
}
