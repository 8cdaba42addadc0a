/*
 * Two modal dialogs for notes. The first edits the text of an AnotacaoDTO supplied by the caller
 * and posts it to the store on OK. The second shows a given list of notes in a read-only grid with
 * date and text columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Rest;

namespace ValnoVia.Views
{
    /// <summary>
    /// Writes a note linked to the object the caller set on the AnotacaoDTO, and saves it on OK.
    /// </summary>
    public class AnotacaoView : GenericFormModal
    {
        private readonly AnotacaoDTO anotacao;
        private TextBox tbTexto;
        private Button btOk;
        private Button btCancelar;

        public AnotacaoView(AnotacaoDTO anotacao) : base()
        {
            this.anotacao = anotacao;
            InitializeComponent();
            // The title shows the creation date the caller set on the DTO.
            Text = $"Anotação - {anotacao.DataDeCriacao:dd/MM/yyyy HH:mm}";
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Throwing sends blank or whitespace-only text to the catch, which shows the
                // message and leaves the dialog open.
                if (string.IsNullOrWhiteSpace(tbTexto.Text))
                    throw new Exception("Informe o texto da anotação!");
                // The trimmed text is written into the caller's DTO before the post, so it stays
                // there even if saving fails.
                anotacao.Texto = tbTexto.Text.Trim();
                showWaitCursor();
                RestClient.Post<IdentificadorDTO>("FerramentasAPI/Anotacoes/Salva", anotacao);
                showDefaultCursor();
                // Reached only once the post has returned, so a failed save never closes the
                // dialog with true.
                Fecha(true);
            }
            catch (Exception ex)
            {
                showDefaultCursor();
                showMessage(ex);
            }
        }

        private void InitializeComponent()
        {
            tbTexto = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Name = "tbTexto" };
            btOk = new Button { Text = "OK", Size = new Size(80, 25) };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Text = "Cancelar", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            botoes.Controls.AddRange(new Control[] { btCancelar, btOk });
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(460, 220);
            Controls.Add(tbTexto);
            Controls.Add(botoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnotacaoView";
            ShowIcon = false;
        }
    }

    /// <summary>
    /// Read-only list of the notes linked to a document, oldest first.
    /// </summary>
    public class AnotacoesView : GenericFormModal
    {
        private DataGridView gridAnotacoes;

        public AnotacoesView(List<AnotacaoDTO> anotacoes) : base()
        {
            InitializeComponent();
            // The notes appear in the order of the list given; the grid does not sort them.
            gridAnotacoes.DataSource = anotacoes;
        }

        private void InitializeComponent()
        {
            gridAnotacoes = new DataGridView
            {
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoGenerateColumns = false, BackgroundColor = SystemColors.Window,
                Dock = DockStyle.Fill, Name = "gridAnotacoes", ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            gridAnotacoes.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            gridAnotacoes.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            gridAnotacoes.Columns.AddRange(new DataGridViewColumn[] {
                DataGridFacilities.Coluna("DataDeCriacao", "Data", "dd/MM/yyyy HH:mm", DataGridViewContentAlignment.TopCenter, 110),
                DataGridFacilities.Coluna("Texto", "Anotação", null, DataGridViewContentAlignment.TopLeft, 0)});
            var btFechar = new Button { Text = "Fechar", Size = new Size(80, 25), DialogResult = DialogResult.Cancel };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            botoes.Controls.Add(btFechar);
            AcceptButton = btFechar;
            CancelButton = btFechar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(560, 300);
            Controls.Add(gridAnotacoes);
            Controls.Add(botoes);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnotacoesView";
            ShowIcon = false;
            Text = "Anotações";
        }
    }
}
