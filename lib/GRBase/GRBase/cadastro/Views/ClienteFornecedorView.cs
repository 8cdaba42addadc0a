/*
 * The constructor builds the controls, fills the municipality and billing combos, loads the DTO
 * into them, and only then applies consultation mode; Preenche needs the combos already filled so
 * SelectedValue can find the municipality. Salva is handed to the standard button panel. It runs
 * Valida, builds a copy of the DTO from the form, completes the supplier account when needed,
 * posts the copy and, on success, copies it back over the caller's DTO.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using GRBase.generico;
using Infra.TypeExtension;
using WebserviceClients.Rest;

namespace GRBase.cadastro.Views
{
    // Edits a customer/supplier. OK saves it (FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor) and writes the form's
    // values, the new Id and TimeStamp into the DTO given; in consultation mode the form is read-only and OK only closes.
    public class ClienteFornecedorView : GenericFormModal
    {
        private readonly ClienteFornecedorDTO fornecedor;
        private readonly bool modoConsulta;

        public ClienteFornecedorView(ClienteFornecedorDTO fornecedor, bool modoConsulta) : base()
        {
            this.fornecedor = fornecedor;
            this.modoConsulta = modoConsulta;
            InitializeComponent();
            AtribuiDataSources();
            Preenche();
            if (modoConsulta) AplicaModoConsulta();
        }

        public override void AtribuiDataSources()
        {
            cbMunicipio.DisplayMember = "Descricao";
            cbMunicipio.ValueMember = "Id";
            // Items are anonymous {Id, Descricao} sorted by name, shown as name and state
            // abbreviation, or just the name when the abbreviation is empty.
            cbMunicipio.DataSource = Cache.MunicipioCache.Municipios.OrderBy(m => m.Nome)
                .Select(m => new { m.Id, Descricao = string.IsNullOrEmpty(m.SiglaDoEstado) ? m.Nome : $"{m.Nome} - {m.SiglaDoEstado}" }).ToList();
            // The billing choices are "Não especificado" plus the distinct non-blank values
            // already used by cached suppliers, all sorted together: with "PIX" and "Boleto" in
            // use the list reads Boleto, Não especificado, PIX.
            cbFormaDeCobranca.Items.AddRange(new[] { "Não especificado" }.Concat(Cache.ClienteFornecedorCache.Fornecedores.Select(f => f.FormaDeCobranca))
                .Where(f => !string.IsNullOrWhiteSpace(f)).Distinct().OrderBy(f => f).Cast<object>().ToArray());
        }

        public override void AplicaModoConsulta()
        {
            AplicaModoConsulta(this);
            // btOk is kept visible after the base read-only handling, so a consultation can still
            // be confirmed, and Salva then returns true at once.
            btOk.Visible = true;
        }

        private void Preenche()
        {
            Text = fornecedor.Id == 0 ? "Inclusão de cliente/fornecedor" : $"Cliente/fornecedor {fornecedor.Id} - {fornecedor.Nome}";
            tbNome.Text = fornecedor.Nome;
            tbNomeFantasia.Text = fornecedor.NomeFantasia;
            rbJuridica.Checked = fornecedor.Juridica;
            rbFisica.Checked = !fornecedor.Juridica;
            // Shows the CNPJ for a juridical person and the CPF otherwise, falling back to CpfCnpj
            // when that one is null. The number is unformatted and then formatted again, so stored
            // values in either style display alike.
            var numero = (fornecedor.Juridica ? fornecedor.Cnpj : fornecedor.Cpf) ?? fornecedor.CpfCnpj;
            tbCnpjCpf.Text = numero.DesformataCnpjCpf().FormataCnpjCpf();
            tbInscricaoEstadual.Text = fornecedor.InscricaoEstadual;
            tbInscricaoMunicipal.Text = fornecedor.InscricaoMunicipal;
            tbLogradouro.Text = fornecedor.Logradouro;
            tbNumero.Text = fornecedor.Numero;
            tbComplemento.Text = fornecedor.Complemento;
            tbBairro.Text = fornecedor.Bairro;
            tbCep.Text = fornecedor.Cep;
            tbTelefone.Text = fornecedor.Telefone;
            // The Id of the Municipio object wins over IdMunicipio; a municipality unknown to the
            // cache leaves the combo empty, so Valida asks for one.
            var idMunicipio = fornecedor.Municipio?.Id ?? fornecedor.IdMunicipio;
            if (Cache.MunicipioCache.Consulta(idMunicipio) != null) cbMunicipio.SelectedValue = idMunicipio;
            else cbMunicipio.SelectedIndex = -1;
            cbFormaDeCobranca.Text = string.IsNullOrEmpty(fornecedor.FormaDeCobranca) ? "Não especificado" : fornecedor.FormaDeCobranca;
            ckFornecedor.Checked = fornecedor.IsFornecedor;
            ckCliente.Checked = fornecedor.IsCliente;
            ckAtivo.Checked = fornecedor.Ativo;
        }

        private bool Valida()
        {
            // Checks run in order and stop at the first failure, which shows its message and
            // focuses the control. Without digits the document is refused only when the
            // BLOQUEAR_FORNECEDORES_SEM_CNPJ_CPF parameter is on; with digits, a CNPJ must have 14
            // and a CPF 11.
            var digitos = tbCnpjCpf.Text.DesformataCnpjCpf();
            if (string.IsNullOrWhiteSpace(tbNome.Text))
                return Recusa("Informe o nome!", tbNome);
            if (string.IsNullOrEmpty(digitos) && Cache.ParametroDeSistemaCache.ValorDeParametroAsBool("BLOQUEAR_FORNECEDORES_SEM_CNPJ_CPF"))
                return Recusa(rbJuridica.Checked ? "Informe o CNPJ!" : "Informe o CPF!", tbCnpjCpf);
            if (!string.IsNullOrEmpty(digitos) && digitos.Length != (rbJuridica.Checked ? 14 : 11))
                return Recusa(rbJuridica.Checked ? "CNPJ inválido: informe os 14 dígitos!" : "CPF inválido: informe os 11 dígitos!", tbCnpjCpf);
            // Municipality 0 ("Não informado") is what a new supplier starts with.
            if (cbMunicipio.SelectedValue == null || (int)cbMunicipio.SelectedValue == 0)
                return Recusa("Informe o município!", cbMunicipio);
            if (!ckFornecedor.Checked && !ckCliente.Checked)
                return Recusa("Marque ao menos uma categoria: cliente ou fornecedor!", ckFornecedor);
            return true;
        }

        private bool Recusa(string mensagem, Control controle)
        {
            // Returning false lets Valida end with return Recusa(...).
            showMessage(mensagem);
            controle.Focus();
            return false;
        }

        // Saves a copy built from the form; the DTO given receives the values only once the server has accepted them.
        private bool Salva()
        {
            if (modoConsulta) return true;
            if (!Valida()) return false;
            var digitos = tbCnpjCpf.Text.DesformataCnpjCpf();
            var registro = new ClienteFornecedorDTO();
            // The copy starts with every field of the DTO, so Id, TimeStamp and the supplier
            // account, which the form does not show, are sent unchanged.
            Copia(fornecedor, registro);
            registro.Nome = tbNome.Text.Trim();
            registro.NomeFantasia = tbNomeFantasia.Text.Trim();
            registro.Juridica = rbJuridica.Checked;
            // Only the field matching the person type keeps the digits and the other is cleared;
            // CpfCnpj always holds them.
            registro.Cnpj = registro.Juridica ? digitos : null;
            registro.Cpf = registro.Juridica ? null : digitos;
            registro.CpfCnpj = digitos;
            registro.InscricaoEstadual = tbInscricaoEstadual.Text.Trim();
            registro.InscricaoMunicipal = tbInscricaoMunicipal.Text.Trim();
            registro.Logradouro = tbLogradouro.Text.Trim();
            registro.Numero = tbNumero.Text.Trim();
            registro.Complemento = tbComplemento.Text.Trim();
            registro.Bairro = tbBairro.Text.Trim();
            registro.Cep = tbCep.Text.Trim();
            registro.Telefone = tbTelefone.Text.Trim();
            registro.IdMunicipio = (int)cbMunicipio.SelectedValue;
            registro.Municipio = Cache.MunicipioCache.Consulta(registro.IdMunicipio);
            registro.FormaDeCobranca = string.IsNullOrWhiteSpace(cbFormaDeCobranca.Text) ? "Não especificado" : cbFormaDeCobranca.Text.Trim();
            registro.IsFornecedor = ckFornecedor.Checked;
            registro.IsCliente = ckCliente.Checked;
            registro.Ativo = ckAtivo.Checked;
            // A supplier without an account gets the one configured under
            // CONTA_CONTABIL_FORNECEDORES; if none is found, IdContaFornecedor stays null.
            if (registro.IsFornecedor && registro.IdContaFornecedor == null)
            {
                registro.ContaContabilFornecedor = Cache.ContaContabilCache.ConsultaContaParametrizada("CONTA_CONTABIL_FORNECEDORES");
                registro.IdContaFornecedor = registro.ContaContabilFornecedor?.Id;
            }
            try
            {
                showWaitCursor();
                var gravado = RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor", registro);
                // The server answers with the record's Id and TimeStamp, which replace the copy's
                // own before it is copied back.
                registro.Id = gravado.Id;
                registro.TimeStamp = gravado.TimeStamp;
            }
            catch (Exception ex)
            {
                // On failure the caller's DTO is not touched and false is returned.
                showMessage(ex);
                return false;
            }
            finally
            {
                showDefaultCursor();
            }
            Copia(registro, fornecedor);
            return true;
        }

        // Copies every settable property (the nested objects by reference), so the caller's DTO keeps its identity.
        private static void Copia(ClienteFornecedorDTO origem, ClienteFornecedorDTO destino)
        {
            foreach (var propriedade in typeof(ClienteFornecedorDTO).GetProperties().Where(p => p.CanWrite))
                propriedade.SetValue(destino, propriedade.GetValue(origem));
        }

        #region Designer

        private TextBox tbNome;
        private TextBox tbNomeFantasia;
        private RadioButton rbJuridica;
        private RadioButton rbFisica;
        private TextBox tbCnpjCpf;
        private TextBox tbInscricaoEstadual;
        private TextBox tbInscricaoMunicipal;
        private TextBox tbLogradouro;
        private TextBox tbNumero;
        private TextBox tbComplemento;
        private TextBox tbBairro;
        private TextBox tbCep;
        private ComboBox cbMunicipio;
        private TextBox tbTelefone;
        private ComboBox cbFormaDeCobranca;
        private CheckBox ckFornecedor;
        private CheckBox ckCliente;
        private CheckBox ckAtivo;
        private Button btOk;

        /// <summary>
        /// Rows are laid out 28 pixels apart, and 36 before the categories. Linha places the label
        /// at x 12 for the left column, otherwise 110 pixels left of the control: a control at 390
        /// gets its label at 280. btOk is whatever PainelDeBotoes left as the AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            ViewPadrao.FormataDialogo(this, "Cliente/fornecedor", 560, 360);
            var painel = new Panel { Dock = DockStyle.Fill };
            var y = 12;
            Control Linha(string rotulo, Control controle, int largura, int x = 130)
            {
                painel.Controls.Add(new Label { Text = rotulo, Location = new Point(x == 130 ? 12 : x - 110, y + 4), AutoSize = true });
                controle.Location = new Point(x, y);
                controle.Width = largura;
                painel.Controls.Add(controle);
                return controle;
            }
            tbNome = (TextBox)Linha("Nome/razão social:", new TextBox { Name = "tbNome", MaxLength = 100 }, 410); y += 28;
            tbNomeFantasia = (TextBox)Linha("Nome fantasia:", new TextBox { Name = "tbNomeFantasia", MaxLength = 100 }, 410); y += 28;
            var pessoa = new Panel { Size = new Size(150, 24) };
            rbJuridica = new RadioButton { Text = "Jurídica", Location = new Point(0, 2), AutoSize = true, Name = "rbJuridica" };
            rbFisica = new RadioButton { Text = "Física", Location = new Point(90, 2), AutoSize = true, Name = "rbFisica" };
            pessoa.Controls.AddRange(new Control[] { rbJuridica, rbFisica });
            Linha("Pessoa:", pessoa, 150);
            tbCnpjCpf = (TextBox)Linha("CNPJ/CPF:", new TextBox { Name = "tbCnpjCpf", MaxLength = 18 }, 150, 390); y += 28;
            tbInscricaoEstadual = (TextBox)Linha("Inscrição estadual:", new TextBox { Name = "tbInscricaoEstadual", MaxLength = 20 }, 150);
            tbInscricaoMunicipal = (TextBox)Linha("Inscrição munic.:", new TextBox { Name = "tbInscricaoMunicipal", MaxLength = 20 }, 150, 390); y += 28;
            tbLogradouro = (TextBox)Linha("Logradouro:", new TextBox { Name = "tbLogradouro", MaxLength = 100 }, 200);
            tbNumero = (TextBox)Linha("Número:", new TextBox { Name = "tbNumero", MaxLength = 10 }, 90, 450); y += 28;
            tbComplemento = (TextBox)Linha("Complemento:", new TextBox { Name = "tbComplemento", MaxLength = 60 }, 150);
            tbBairro = (TextBox)Linha("Bairro:", new TextBox { Name = "tbBairro", MaxLength = 60 }, 150, 390); y += 28;
            cbMunicipio = (ComboBox)Linha("Município:", new ComboBox { Name = "cbMunicipio", DropDownStyle = ComboBoxStyle.DropDownList }, 200);
            tbCep = (TextBox)Linha("CEP:", new TextBox { Name = "tbCep", MaxLength = 9 }, 90, 450); y += 28;
            tbTelefone = (TextBox)Linha("Telefone:", new TextBox { Name = "tbTelefone", MaxLength = 20 }, 150);
            cbFormaDeCobranca = (ComboBox)Linha("Forma de cobrança:", new ComboBox { Name = "cbFormaDeCobranca", DropDownStyle = ComboBoxStyle.DropDown }, 150, 390); y += 36;
            ckFornecedor = (CheckBox)Linha("Categorias:", new CheckBox { Name = "ckFornecedor", Text = "Fornecedor" }, 100);
            ckCliente = new CheckBox { Name = "ckCliente", Text = "Cliente", Location = new Point(240, y), Width = 100 };
            ckAtivo = new CheckBox { Name = "ckAtivo", Text = "Ativo", Location = new Point(390, y), Width = 100 };
            painel.Controls.AddRange(new Control[] { ckCliente, ckAtivo });
            Controls.Add(painel);
            var botoes = ViewPadrao.PainelDeBotoes(this, Salva);
            btOk = (Button)AcceptButton;
            Controls.Add(botoes);
        }

        #endregion
    }
}
