/*
 * The constructor builds the controls, fills the basic-unit combo, hooks the factor recalculation
 * and then loads the DTO. Changing the basic unit or leaving the multiple field recomputes the kg
 * factor from the basic unit's factor. Salva checks the fields, posts a new DTO and, once the
 * server returns the Id, copies the values into the caller's DTO; a failed post shows the error
 * instead.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.generico;
using WebserviceClients.Rest;

namespace GRBase.cadastro.Views
{
    // Edits a unit of measure: abbreviation, the basic unit it is a multiple of (none for a basic unit) with the multiple,
    // and the factor to kg. OK saves it (EstoquesAPI/UnidadesDeMedida/Salva) and writes the values and the new Id into the DTO.
    public class UnidadeDeMedidaView : GenericFormModal
    {
        private readonly UnidadeDeMedidaDTO unidade;

        public UnidadeDeMedidaView(UnidadeDeMedidaDTO unidade) : base()
        {
            this.unidade = unidade;
            InitializeComponent();
            AtribuiDataSources();
            Preenche();
        }

        public override void AtribuiDataSources()
        {
            cbUnidadeBasica.DisplayMember = "Abreviatura";
            cbUnidadeBasica.ValueMember = "Id";
            // Id 0 stands for no basic unit. Only active units that are themselves basic are
            // offered, and never the unit being edited, so a unit cannot be its own base.
            cbUnidadeBasica.DataSource = new[] { new UnidadeDeMedidaDTO { Id = 0, Abreviatura = "(nenhuma: unidade básica)" } }
                .Concat(Cache.UnidadeDeMedidaCache.UnidadesAtivas.Where(u => u.IdUnidadeBasica == null && u.Id != unidade.Id).OrderBy(u => u.Abreviatura)).ToList();
            // Handlers are hooked after DataSource is set, so binding the list does not run
            // AtualizaFator.
            cbUnidadeBasica.SelectedIndexChanged += (s, e) => AtualizaFator();
            tbMultiplo.Leave += (s, e) => AtualizaFator();
        }

        private void Preenche()
        {
            Text = unidade.Id == 0 ? "Inclusão de unidade de medida" : $"Unidade de medida {unidade.Abreviatura}";
            tbAbreviatura.Text = unidade.Abreviatura;
            cbUnidadeBasica.SelectedValue = unidade.IdUnidadeBasica ?? 0;
            // A multiple of 0 is shown as 1. "0.######" keeps up to six decimals and drops
            // trailing zeros, so 1.2500 shows as 1.25 in a culture with a decimal point.
            tbMultiplo.Text = (unidade.Multiplo == 0 ? 1m : unidade.Multiplo).ToString("0.######", CultureInfo.CurrentCulture);
            // The stored factor is written last, so it is what shows even though setting the basic
            // unit above already ran AtualizaFator.
            tbFatorDeConversaoParaKg.Text = unidade.FatorDeConversaoParaKg?.ToString("0.######", CultureInfo.CurrentCulture) ?? string.Empty;
        }

        // A multiple of a unit with a factor to kg has that factor times the multiple.
        private void AtualizaFator()
        {
            var basica = Cache.UnidadeDeMedidaCache.Consulta(cbUnidadeBasica.SelectedValue as int?);
            // A basic unit with factor 0.001 and a multiple of 500 gives 0.5. Without a basic
            // factor or a readable multiple the field keeps whatever was typed.
            if (basica?.FatorDeConversaoParaKg != null && decimal.TryParse(tbMultiplo.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var multiplo))
                tbFatorDeConversaoParaKg.Text = (basica.FatorDeConversaoParaKg.Value * multiplo).ToString("0.######", CultureInfo.CurrentCulture);
        }

        private bool Salva()
        {
            var abreviatura = tbAbreviatura.Text.Trim().ToUpper();
            if (abreviatura.Length == 0)
                return Recusa("Informe a abreviatura!", tbAbreviatura);
            // The multiple must be positive even for a basic unit, although a basic unit is saved
            // with 1.
            if (!decimal.TryParse(tbMultiplo.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var multiplo) || multiplo <= 0)
                return Recusa("Informe um múltiplo maior que zero!", tbMultiplo);
            decimal? fator = null;
            // A blank factor is saved as null; a typed one must parse and be greater than zero.
            if (tbFatorDeConversaoParaKg.Text.Trim().Length > 0)
            {
                if (!decimal.TryParse(tbFatorDeConversaoParaKg.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var valor) || valor <= 0)
                    return Recusa("Fator de conversão para kg inválido!", tbFatorDeConversaoParaKg);
                fator = valor;
            }
            var idBasica = (int)cbUnidadeBasica.SelectedValue;
            var registro = new UnidadeDeMedidaDTO
            {
                Id = unidade.Id,
                Abreviatura = abreviatura,
                IdUnidadeBasica = idBasica == 0 ? (int?)null : idBasica,
                Multiplo = idBasica == 0 ? 1 : multiplo,
                FatorDeConversaoParaKg = fator
            };
            try
            {
                showWaitCursor();
                registro.Id = RestClient.Post<IdentificadorDTO>("EstoquesAPI/UnidadesDeMedida/Salva", registro).Id;
            }
            catch (Exception ex)
            {
                showMessage(ex);
                return false;
            }
            finally
            {
                showDefaultCursor();
            }
            // The caller's DTO changes only after the server has accepted the record.
            unidade.Id = registro.Id;
            unidade.Abreviatura = registro.Abreviatura;
            unidade.IdUnidadeBasica = registro.IdUnidadeBasica;
            unidade.Multiplo = registro.Multiplo;
            unidade.FatorDeConversaoParaKg = registro.FatorDeConversaoParaKg;
            return true;
        }

        private bool Recusa(string mensagem, Control controle)
        {
            showMessage(mensagem);
            controle.Focus();
            return false;
        }

        #region Designer

        private TextBox tbAbreviatura;
        private ComboBox cbUnidadeBasica;
        private TextBox tbMultiplo;
        private TextBox tbFatorDeConversaoParaKg;

        private void InitializeComponent()
        {
            ViewPadrao.FormataDialogo(this, "Unidade de medida", 360, 160);
            var painel = new Panel { Dock = DockStyle.Fill };
            tbAbreviatura = new TextBox { Name = "tbAbreviatura", Location = new Point(150, 12), Width = 80, MaxLength = 6, CharacterCasing = CharacterCasing.Upper };
            cbUnidadeBasica = new ComboBox { Name = "cbUnidadeBasica", Location = new Point(150, 40), Width = 190, DropDownStyle = ComboBoxStyle.DropDownList };
            tbMultiplo = new TextBox { Name = "tbMultiplo", Location = new Point(150, 68), Width = 100, TextAlign = HorizontalAlignment.Right };
            tbFatorDeConversaoParaKg = new TextBox { Name = "tbFatorDeConversaoParaKg", Location = new Point(150, 96), Width = 100, TextAlign = HorizontalAlignment.Right };
            painel.Controls.AddRange(new Control[]
            {
                new Label { Text = "Abreviatura:", Location = new Point(12, 16), AutoSize = true }, tbAbreviatura,
                new Label { Text = "Unidade básica:", Location = new Point(12, 44), AutoSize = true }, cbUnidadeBasica,
                new Label { Text = "Múltiplo:", Location = new Point(12, 72), AutoSize = true }, tbMultiplo,
                new Label { Text = "Fator para kg:", Location = new Point(12, 100), AutoSize = true }, tbFatorDeConversaoParaKg
            });
            Controls.Add(painel);
            Controls.Add(ViewPadrao.PainelDeBotoes(this, Salva));
        }

        #endregion
    }
}
