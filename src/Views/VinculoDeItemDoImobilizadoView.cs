/*
 * On Load fills the combos through AtribuiDataSources and only then selects the DTO's values,
 * since a selection holds only once a combo has its list. On OK it checks the asset and the
 * reading, writes every field back into the DTO and calls Fecha(true); Cancel calls Fecha(false)
 * and leaves the DTO untouched.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Facilities.Caches;
using GRBase.generico;

namespace ValnoVia.Views
{
    /// <summary>
    /// Links invoice items to the maintenance of a fixed asset: the kind of maintenance, the asset (among the active
    /// ones, with its fleet code and work unit), the speciality and the hour-meter reading. The link is edited in place; OK needs an asset.
    /// </summary>
    public class VinculoDeItemDoImobilizadoView : GenericFormModal
    {
        private readonly VinculoDeItemDoImobilizadoDTO vinculo;
        private Label lbDestino, lbItem, lbEspecialidade, lbLeitura;
        private ComboBox cbDestino, cbItemDoImobilizado, cbEspecialidade;
        private TextBox tbLeituraHorimetro;
        private Button btOk, btCancelar;

        public VinculoDeItemDoImobilizadoView(VinculoDeItemDoImobilizadoDTO vinculo) : base()
        {
            InitializeComponent();
            this.vinculo = vinculo;
        }

        public override void AtribuiDataSources()
        {
            // Only destinations starting with Manutenção are offered.
            cbDestino.DataSource = Constants.Constants.DestinosDeCompras.Destinos.Where(d => d.StartsWith("Manutenção")).ToList();
            cbItemDoImobilizado.DisplayMember = "Descricao";
            // The shown text joins fleet code and description with a dash, leaving out empty
            // parts; e.g. an empty code and description Trator shows just Trator, while the value
            // kept is the asset's Id.
            cbItemDoImobilizado.DataSource = Cache.ItemDeImobilizadoCache.ItensAtivos
                .Select(i => new { i.Id, Descricao = string.Join(" - ", new[] { i.CodigoDeFrota, i.Descricao }.Where(s => !string.IsNullOrEmpty(s))) }).ToList();
            cbItemDoImobilizado.ValueMember = "Id";
            // A leading empty entry stands for no speciality; OK turns it back into null.
            cbEspecialidade.DataSource = new[] { string.Empty }.Concat(CacheLocal.Especialidades ?? Enumerable.Empty<string>()).ToList();
        }

        private void view_Load(object sender, EventArgs e)
        {
            AtribuiDataSources();
            cbDestino.SelectedItem = vinculo.Destino;
            // An Id of 0 means no asset yet, so nothing is selected and OK refuses until one is
            // picked.
            if (vinculo.IdItemDeImobilizado != 0) cbItemDoImobilizado.SelectedValue = vinculo.IdItemDeImobilizado;
            else cbItemDoImobilizado.SelectedIndex = -1;
            cbEspecialidade.SelectedItem = vinculo.Especialidade ?? string.Empty;
            // Shown with grouping and up to two decimals in the current culture, e.g. 1234.5 as
            // 1.234,5 under pt-BR; OK parses it back with the same culture.
            tbLeituraHorimetro.Text = vinculo.LeituraHorimetro.ToString("#,##0.##");
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            if (!(cbItemDoImobilizado.SelectedValue is int idItem))
            {
                showMessage("Item do imobilizado não informado!");
                return;
            }
            // A blank box counts as a reading of 0; unparsable or negative text keeps the dialog
            // open.
            if (!decimal.TryParse(tbLeituraHorimetro.Text.Trim().Length == 0 ? "0" : tbLeituraHorimetro.Text, out var leitura) || leitura < 0)
            {
                showMessage("Leitura do horímetro inválida!");
                return;
            }
            // If the cache no longer finds the Id, fleet code, description and work unit are
            // stored as null.
            ItemDeImobilizadoProxy bem = Cache.ItemDeImobilizadoCache.Consulta(idItem);
            vinculo.Destino = cbDestino.SelectedItem as string;
            vinculo.IdItemDeImobilizado = idItem;
            vinculo.CodigoDeFrota = bem?.CodigoDeFrota;
            vinculo.Descricao = bem?.Descricao;
            vinculo.UnidadeDeTrabalho = bem?.UnidadeDeTrabalho;
            vinculo.Especialidade = string.IsNullOrEmpty(cbEspecialidade.SelectedItem as string) ? null : (string)cbEspecialidade.SelectedItem;
            vinculo.LeituraHorimetro = leitura;
            Fecha(true);
        }

        private void btCancelar_Click(object sender, EventArgs e)
        {
            Fecha(false);
        }

        private Label rotulo(string texto, int y)
        {
            return new Label { AutoSize = true, Location = new Point(12, y + 3), Text = texto };
        }

        private void InitializeComponent()
        {
            lbDestino = rotulo("Destino:", 12);
            lbItem = rotulo("Item do imobilizado:", 40);
            lbEspecialidade = rotulo("Especialidade:", 68);
            lbLeitura = rotulo("Leitura do horímetro:", 96);
            cbDestino = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(135, 12), Name = "cbDestino", Size = new Size(260, 21) };
            cbItemDoImobilizado = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(135, 40), Name = "cbItemDoImobilizado", Size = new Size(260, 21) };
            cbEspecialidade = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(135, 68), Name = "cbEspecialidade", Size = new Size(260, 21) };
            tbLeituraHorimetro = new TextBox { Location = new Point(135, 96), Name = "tbLeituraHorimetro", Size = new Size(100, 21), TextAlign = HorizontalAlignment.Right };
            btOk = new Button { Location = new Point(219, 132), Name = "btOk", Size = new Size(85, 25), Text = "OK" };
            btOk.Click += btOk_Click;
            btCancelar = new Button { Location = new Point(310, 132), Name = "btCancelar", Size = new Size(85, 25), Text = "Cancelar" };
            btCancelar.Click += btCancelar_Click;
            SuspendLayout();
            AcceptButton = btOk;
            CancelButton = btCancelar;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(408, 168);
            Controls.AddRange(new Control[] { lbDestino, cbDestino, lbItem, cbItemDoImobilizado, lbEspecialidade, cbEspecialidade, lbLeitura, tbLeituraHorimetro, btOk, btCancelar });
            Font = new Font("Tahoma", 8.25F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VinculoDeItemDoImobilizadoView";
            ShowIcon = false;
            Text = "Vínculo com item do imobilizado";
            Load += view_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
