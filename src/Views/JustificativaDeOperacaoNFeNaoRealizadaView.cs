/*
 * Collects a free-text justification, bound two-way to the view model, and keeps a character
 * counter in step with it. OK hands control to the view model's Finaliza, while Cancelar closes
 * the dialog through its DialogResult.
 */
using System;
using System.Windows.Forms;
using GRBase.generico;
using ValnoVia.ViewModels;

namespace ValnoVia.Views
{
    public class JustificativaDeOperacaoNFeNaoRealizadaView : GenericFormModal
    {
        private readonly JustificativaDeOperacaoNFeNaoRealizadaViewModel viewModel;
        private Label lbJustificativa;
        private TextBox txJustificativa;
        private Label lbNumeroDeCaracteres;
        private Button btOk;
        private Button btCancelar;

        public JustificativaDeOperacaoNFeNaoRealizadaView() : base()
        {
            InitializeComponent();
            viewModel = new JustificativaDeOperacaoNFeNaoRealizadaViewModel(this);
        }

        public string Justificativa => viewModel.Justificativa;

        public override void AtribuiDataBindings()
        {
            // OnPropertyChanged pushes each keystroke into the view model, so the counter changes
            // while the user types and not only when the box is left.
            txJustificativa.DataBindings.Add("Text", viewModel, nameof(viewModel.Justificativa), false, DataSourceUpdateMode.OnPropertyChanged);
            // The counter follows each change the view model notifies.
            lbNumeroDeCaracteres.Text = viewModel.NumeroDeCaracteres;
            viewModel.PropertyChanged += (s, e) => lbNumeroDeCaracteres.Text = viewModel.NumeroDeCaracteres;
        }

        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataBindings();
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // The OK button sets no DialogResult, so whether the dialog closes is left to
            // Finaliza.
            viewModel.Finaliza();
        }

        private void InitializeComponent()
        {
            lbJustificativa = new Label();
            txJustificativa = new TextBox();
            lbNumeroDeCaracteres = new Label();
            btOk = new Button();
            btCancelar = new Button();
            SuspendLayout();
            lbJustificativa.AutoSize = true;
            lbJustificativa.Location = new System.Drawing.Point(12, 12);
            lbJustificativa.Name = "lbJustificativa";
            lbJustificativa.Text = "Justificativa (de 15 a 255 caracteres):";
            txJustificativa.Location = new System.Drawing.Point(12, 30);
            txJustificativa.MaxLength = 255;
            txJustificativa.Multiline = true;
            txJustificativa.Name = "txJustificativa";
            txJustificativa.ScrollBars = ScrollBars.Vertical;
            txJustificativa.Size = new System.Drawing.Size(420, 90);
            lbNumeroDeCaracteres.Location = new System.Drawing.Point(332, 124);
            lbNumeroDeCaracteres.Name = "lbNumeroDeCaracteres";
            lbNumeroDeCaracteres.Size = new System.Drawing.Size(100, 16);
            lbNumeroDeCaracteres.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            btOk.Location = new System.Drawing.Point(276, 148);
            btOk.Name = "btOk";
            btOk.Size = new System.Drawing.Size(75, 25);
            btOk.Text = "OK";
            btOk.Click += btOk_Click;
            btCancelar.DialogResult = DialogResult.Cancel;
            btCancelar.Location = new System.Drawing.Point(357, 148);
            btCancelar.Name = "btCancelar";
            btCancelar.Size = new System.Drawing.Size(75, 25);
            btCancelar.Text = "Cancelar";
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(444, 185);
            Controls.Add(lbJustificativa);
            Controls.Add(txJustificativa);
            Controls.Add(lbNumeroDeCaracteres);
            Controls.Add(btOk);
            Controls.Add(btCancelar);
            Font = new System.Drawing.Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "JustificativaDeOperacaoNFeNaoRealizadaView";
            ShowIcon = false;
            Text = "Operação não realizada";
            Load += view_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
