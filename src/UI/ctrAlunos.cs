using System;
using System.Collections.Generic;
using System.Linq;
using InovarMais.Core.Web;
using Gizmox.WebGUI.Forms;
using Gizmox.WebGUI.Common.Resources;
using System.Data;
using InovarServices.DALDTOs;
using galnevex.OPSE.Entities;
using InovarAlunos.EmbeddedResources;
using System.Drawing;
using EnsinoBasico;

namespace galnevex.OPSE.UI
{
    public partial class ctrAlunos : UserControlBase
    {
        private DataService _dataService;
        private bool _omitirDadosPessoais;

        /// <summary>
        /// Verifica se existem alunos na grid
        /// </summary>
        public bool TemDados => dg.Rows.Count > 0;

        /// <summary>
        /// Obtém os totais de análise do UC dos alunos da turma passados no Populate
        /// </summary>
        public OPSE_Totais Totais => _totais;

        private OPSE_Totais _totais = new OPSE_Totais();

        /// <summary>
        /// These icons are static and shared by every instance. The legend and the grid rows use
        /// the same handles, so the legend always matches the icons shown.
        /// </summary>
        private static Gizmox.WebGUI.Common.Resources.AssemblyResourceHandle _iconVermelho = MyResources.GetIcon(MyResourcesIcons.analiseVermelho16);
        private static Gizmox.WebGUI.Common.Resources.AssemblyResourceHandle _iconAmarelo = MyResources.GetIcon(MyResourcesIcons.analiseAmarelo16);
        private static Gizmox.WebGUI.Common.Resources.AssemblyResourceHandle _iconVerde = MyResources.GetIcon(MyResourcesIcons.analiseVerde16);
        private static Gizmox.WebGUI.Common.Resources.AssemblyResourceHandle _iconEstrela = MyResources.GetIcon(MyResourcesIcons.star);
        private static Gizmox.WebGUI.Common.Resources.AssemblyResourceHandle _iconeDetalhes = MyResources.GetIcon(MyResourcesIcons.searchEmpty);


        /// <summary>
        /// Ctor
        /// </summary>
        public ctrAlunos()
        {
            InitializeComponent();

            // dataservice
            _dataService = new DataService();

            // The legend is built once in the constructor and does not depend on the data, so
            // Populate never rebuilds it.
            SetLegenda();
        }

        /// <summary>
        /// Carrega os dados na grid
        /// </summary>
        /// <param name="idTurma">PK da turma</param>
        /// <param name="sinalizacoes">Sinalizações dos alunos</param>
        /// <param name="calculaTotais">Para indicar se pretende que seja calculado os totais neste controlo</param>
        /// <param name="omitirDadosPessoais">true: omite os nomes e o processo dos alunos</param>
        public void Populate(int idTurma, List<OPSE_ObservacoesAluno> sinalizacoes, bool calculaTotais, bool omitirDadosPessoais = false)
        {
            var data = DataService.GetAlunosTurma(idTurma);

            Init(data, sinalizacoes, calculaTotais, omitirDadosPessoais);
        }

        /// <summary>
        /// Carrega os dados na grid
        /// </summary>
        /// <param name="idTurma">PK da turma</param>
        /// <param name="calculaTotais">Para indicar se pretende que seja calculado os totais neste controlo</param>
        /// <param name="omitirDadosPessoais">true: omite os nomes e o processo dos alunos</param>
        public void Populate(int idTurma, bool calculaTotais, bool omitirDadosPessoais = false)
        {
            var data = DataService.GetAlunosTurma(idTurma);
    
             // Analyses are fetched once for all students, with ids made distinct, and then
             // grouped by student in Init through a lookup. Students with no analyses get an empty
             // group, not an error.
             var obs = _dataService.GetObservacoesAlunos(data.Select(x => x.PK_Aluno).Distinct().ToList());

            Init(data, obs, calculaTotais, omitirDadosPessoais);
        }

        /// <summary>
        /// Inicializa o controlo - de acordo com os alunos passados como parâmetro
        /// </summary>
        /// <param name="alunosTurma">Dados dos alunos a mostrar no controlo</param>
        /// <param name="sinalizacoes">Sinalizações dos alunos</param>
        /// <param name="calculaTotais">Para indicar se pretende que seja calculado os totais neste controlo</param>
        /// <param name="omitirDadosPessoais">true: omite os nomes e o processo dos alunos</param>
        private void Init(List<DTOAlunoDaTurmaEDisciplina> alunosTurma, List<OPSE_ObservacoesAluno> sinalizacoes, bool calculaTotais, bool omitirDadosPessoais)
        {
            // Everything is reset on each call so that a repeated Populate never mixes rows or
            // totals from a previous class. When calculaTotais is false, Totais stays empty rather
            // than keeping the old values.
            _omitirDadosPessoais = omitirDadosPessoais;

            // limpa totais
            _totais = new OPSE_Totais();

            // limpa as colunas
            dg.Clear();

            // limpa aviso de sem dados da panel
            pnlContent.RemoveNoData();

            // se não houver dados, mostrar na grid e sair
            if (alunosTurma == null || !alunosTurma.Any() || sinalizacoes == null || !sinalizacoes.Any())
            {
                // The grid is left empty when there are no students or no analyses at all. The
                // same happens when students exist but none has an analysis, so TemDados is then
                // false and Totais stays at a fresh empty instance.
                pnlContent.SetNoData("Sem dados", ContentAlignment.MiddleCenter);
                return;
            }

            // totais
            if (calculaTotais) 
                CalculaTotais(alunosTurma.Select(x => x.PK_Aluno).Distinct().ToList(), sinalizacoes);

            // ordenar os alunos de acordo com o processo
            Utils.SetStudentsSorted(ref alunosTurma, x => x.NomeAluno, x => x.Ordem, x => x.Processo);

            // criar um lookup para as sinalizações por aluno
            var sinalizacoesPorAluno = sinalizacoes.ToLookup(x => x.IdAluno);

            // popular a grid
            foreach (var aluno in alunosTurma)
            {
                // obter as sinalizações apuradas / comentarios / etc do aluno em especifico
                var observacoes = sinalizacoesPorAluno[aluno.PK_Aluno].OrderByDescending(x => x.AnoLetivo).ToList();

                // número de análises disponiveis (>1 é possível consultar historico)
                int countAnalises = observacoes.Count;

                // analise mais recente
                string anoLetivoDaUltimaAnalise = "";
                // icon com o risco de abandono (não vale a pena guardar num objeto já que é apenas uma imagem)
                AssemblyResourceHandle iconRiscoAbandono = null;

                // na grid não é possível ter objetos, apenas imagens. Guardo os objetos na tag da linha e mostro o icon com a
                // janela detalhes

                // ver o mais recente
                var ultimaAnalise = observacoes.FirstOrDefault();

                // se tem análise apurável
                if (ultimaAnalise != null && ultimaAnalise.Apuravel)
                {
                    // Only the first analysis of the list sorted by AnoLetivo descending is shown.
                    // With analyses for three school years, the row shows the newest year with
                    // "(+)" and the icon for that year's result.
                    anoLetivoDaUltimaAnalise = DataService.BuildNomeAnoLetivo(ultimaAnalise.AnoLetivo);

                    // "(+)" marks a student with more than one analysis, meaning earlier school
                    // years can be opened from the details column.
                    if (countAnalises > 1)
                        anoLetivoDaUltimaAnalise += " (+)";


                    // sinalizar para a circunstancia especial de EXCELÊNCIA
                    if (ultimaAnalise.IsExcelencia())
                    {
                        // Excellence is checked before the risk levels, so an analysis marked as
                        // excellence always shows the star, whatever risk it also carries.
                        iconRiscoAbandono = _iconEstrela;
                    }
                    else
                    {
                        // risco de abandono
                        if (ultimaAnalise.IsRiscoElevado())
                            iconRiscoAbandono = _iconVermelho;
                        else if (ultimaAnalise.IsRiscoModerado())
                            iconRiscoAbandono = _iconAmarelo;
                        else
                            iconRiscoAbandono = _iconVerde;
                    }
                }
                else
                {
                    // não apuravel
                    anoLetivoDaUltimaAnalise = "Não apurável";
                }

                // The text shown in the cells is replaced, but the Tag still holds the analyses.
                // The details window can open even when personal data is hidden.
                var processo = aluno.Processo.ToString();
                var nomeAluno = aluno.NomeAluno;

                if (omitirDadosPessoais)
                {
                    // omite nome e processo
                    processo = "-----";
                    nomeAluno = "(omitido)";
                }

                // row
                int row = dg.Rows.Add(
                    iconRiscoAbandono,
                    processo, 
                    nomeAluno, 
                    anoLetivoDaUltimaAnalise);

              // aviso com mais observações
                if (observacoes.Count > 1)
                {
                    // fica como a última (ordenamento descendente pelo ano letivo)
                    dg.Rows[row].Cells[colDetalhes.Index].Value = _iconeDetalhes;

                    // guarda a lista de sinalizações que estão associadas a este aluno / ano letivo
                    dg.Rows[row].Tag = observacoes;
                }
                // se tiver apenas uma com info associada
                else if (ultimaAnalise != null && !String.IsNullOrWhiteSpace(ultimaAnalise.Info))
                {
                    // fica como a última (ordenamento descendente pelo ano letivo)
                    dg.Rows[row].Cells[colDetalhes.Index].Value = _iconeDetalhes;

                    // só guarda a info da sinalização do ano letivo mais recente
                    dg.Rows[row].Tag = ultimaAnalise.Info;
                }
            }
        }

        /// <summary>
        /// Calcula os totais dos alunos
        /// </summary>
        /// <param name="idsAlunos">PK dos alunos</param>
        /// <param name="sinalizacoes">Sinalizações dos alunos</param>
        private void CalculaTotais(List<int> idsAlunos, List<OPSE_ObservacoesAluno> sinalizacoes)
        {
            // This replaces the totals object that Init just reset, so Totais reflects only the
            // current call.
            _totais = AnaliseService.CalculaTotaisAlunos(idsAlunos, sinalizacoes);
        }

        /// <summary>
        /// Legenda
        /// </summary>
        private void SetLegenda()
        {
            // Clearing the panel first keeps the legend from being duplicated if this method runs
            // again.
            if (pnlLegenda.Controls.Count > 0)
                pnlLegenda.Controls.Clear();

            AddLegendaToPanel(_iconEstrela, "Excelência");
            AddLegendaToPanel(_iconVermelho, "Risco elevado");
            AddLegendaToPanel(_iconAmarelo, "Risco moderado");
            AddLegendaToPanel(_iconVerde, "Risco baixo");
        }
        /// <summary>
        /// Adiciona uma label ao painel do rodapé
        /// </summary>
        private void AddLegendaToPanel(AssemblyResourceHandle img, string legenda)
        {
            var c = new Panel();
            c.Size = new Size(16, 16);
            c.BackgroundImage = img;
            c.BackgroundImageLayout = ImageLayout.Center;

            var l = new Label(legenda);
            l.TextAlign = ContentAlignment.MiddleLeft;
            l.AutoSize = true;

            // The panel and label are added in pairs to the flow layout, so each icon sits
            // directly before its text.
            pnlLegenda.Controls.AddRange(new Control[] { c, l });
        }
        /// <summary>
        /// Mostra os detalhes do aluno
        /// </summary>
        private void ShowDetalhes(List<OPSE_ObservacoesAluno> sinalizacoes)
        {
            // The dialog is modal and disposed when the using block ends, so each click creates a
            // new window.
            using (JDetalhesObservacoes j = new JDetalhesObservacoes())
            {
                // carrega os dados no controlo
                j.Populate(sinalizacoes);

                // modal
                j.ShowDialog();
            }
        }
        /// <summary>
        /// Only clicks on the details column of a row that has a Tag do anything. Clicks on every
        /// other cell are ignored.
        /// </summary>
        private void dg_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // ignora se clicar nos headers
            if (dg.SkipCellClick(e))
                return;

            // apenas o ícone de detalhes é clicável
            if (e.ColumnIndex != colDetalhes.Index)
                return;

            // Se não tiver nenhum aviso na linha...return;
            if (dg.Rows[e.RowIndex].Tag == null)
                return;

            // The Tag holds either the list of analyses, set when there is more than one, or the
            // Info string of the only analysis. The type decides whether the details window or a
            // plain message opens.
            var listSinalizacoes = dg.Rows[e.RowIndex].Tag as List<OPSE_ObservacoesAluno>;

            if (listSinalizacoes != null)
            {
                ShowDetalhes(listSinalizacoes);
            }
            else
            {
                // Mensagem simples, sem as info das sinalizações (pode vir aqui a parar se a bd tiver a anomalia da redundancia na tabela OPSE_SinalizacoesApuradas)
                string s = dg.Rows[e.RowIndex].Tag as string;
                // A Tag that is neither a list nor a string is ignored without any message.
                if (s != null)
                {
                    MyMsg.W(s);
                }
            }
        }
    }
}
