/*
 * Builds the message boxes and the dialogs the views show, mostly in code. Small forms come from
 * Dialogo (content plus an OK/Cancel strip whose OK runs a validator) or Consulta (a resizable
 * grid with a Fechar button), and their grids come from Grade and Coluna. Every modal gets its
 * owner from Dono. Edit dialogs fill their controls from the given DTO and write back only after
 * OK, returning true; Cancel leaves the DTO as it was. It also keeps bound controls in step with
 * their notifying sources once a form has loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Constants.VO;
using DataTransfer.DTO;
using Domain.selectable;
using Facilities.Caches;
using GRBase.cadastro.Views;
using GRBase.contabil.Views;
using GRBase.generico.Views;
using GRBase.selecao;
using WebserviceClients.Rest;

namespace GRBase.generico
{
    // The IView members shared by GenericFormChild and GenericFormModal; messages are titled with the form's Text.
    internal static class ViewPadrao
    {
        internal static IWin32Window Dono(Form form)
        {
            // For an MDI child the owner is its MDI parent. A visible form owns its own dialogs. A
            // hidden form gives null, so the dialog has no owner.
            return form.IsMdiChild ? form.MdiParent : form.Visible ? form : null;
        }

        // Mono's WinForms bindings don't follow INotifyPropertyChanged: once the form has loaded (and bound), every binding
        // to a notifying source is re-read when the source announces any property (as on .NET Framework), except on the
        // control being typed in; unhooked when the form closes.
        internal static void AcompanhaLigacoes(Form form)
        {
            // Only bindings whose source notifies are kept. The list is taken once, so bindings
            // added after this call are not followed.
            var ligacoes = ligacoesDe(form).Where(b => b.DataSource is INotifyPropertyChanged).ToList();
            PropertyChangedEventHandler rele = (s, a) =>
            {
                // One handler serves every source. It ignores which property changed and re-reads
                // all bindings of the sender, except on the focused control, so text being typed
                // is not overwritten.
                foreach (var b in ligacoes)
                    if (!form.IsDisposed && b.DataSource == s && !b.Control.Focused)
                        b.ReadValue();
            };
            // Distinct subscribes each source once even when several controls bind to it;
            // otherwise the handler would run once per binding on each change.
            foreach (INotifyPropertyChanged origem in ligacoes.Select(b => b.DataSource).Distinct())
            {
                origem.PropertyChanged += rele;
                // Unsubscribing on FormClosed stops a source that outlives the form from calling
                // into its disposed controls.
                form.FormClosed += (s, a) => origem.PropertyChanged -= rele;
            }
        }

        // Every binding of the form, after commands whose setters notify nothing.
        internal static void ReleLigacoes(Form form)
        {
            foreach (var b in ligacoesDe(form))
                b.ReadValue();
        }

        /// <summary>
        /// Walks every nested control but starts at the children, so bindings on the form object
        /// itself are not included.
        /// </summary>
        private static IEnumerable<Binding> ligacoesDe(Control pai) => pai.Controls.Cast<Control>().SelectMany(c => c.DataBindings.Cast<Binding>().Concat(ligacoesDe(c)));

        internal static void showWaitCursor()
        {
            // Cursor.Current lasts only until messages are processed again, so it suits work done
            // synchronously on the UI thread.
            Cursor.Current = Cursors.WaitCursor;
        }

        internal static void showDefaultCursor()
        {
            Cursor.Current = Cursors.Default;
        }

        internal static void showMessage(Form form, string mensagem, MessageBoxIcon icone)
        {
            // The caption is always the owning form's Text.
            MessageBox.Show(Dono(form), mensagem, form.Text, MessageBoxButtons.OK, icone);
        }

        internal static void showMessage(Form form, Exception ex)
        {
            // Only ex.Message is shown, as an error.
            showMessage(form, ex.Message, MessageBoxIcon.Error);
        }

        internal static bool Confirma(Form form, string pergunta)
        {
            return MessageBox.Show(Dono(form), pergunta, form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        internal static void Fecha(Form form, bool ok)
        {
            form.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
            form.Close();
        }

        internal static SelectableItem SelecionaItem(Form form, string titulo, int? idItemPadrao, ExtendedSelectableList itens)
        {
            // Without a default id, the constructor that takes no id is used.
            using (var view = idItemPadrao.HasValue ? new SelecionaItemView(titulo, itens, idItemPadrao.Value) : new SelecionaItemView(titulo, itens))
                return view.ShowDialog(Dono(form)) == DialogResult.OK ? view.ItemSelecionado : null;
        }

        internal static bool SelecionaOpcoesDeAutoFiltro(Form form, SelectableList opcoes)
        {
            using (var view = new FSelecionaOpcoes(opcoes))
                return view.ShowDialog(Dono(form)) == DialogResult.OK;
        }

        internal static bool EditaPeriodo(Form form, PeriodoDTO periodo, int maximoDeDias)
        {
            var painel = new Panel();
            var tbDataInicial = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(100, 12), Width = 110, Value = periodo.DataInicial };
            var tbDataFinal = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(100, 42), Width = 110, Value = periodo.DataFinal };
            painel.Controls.AddRange(new Control[] { Rotulo("Data inicial:", 12, 16), tbDataInicial, Rotulo("Data final:", 12, 46), tbDataFinal });
            using (var dialogo = Dialogo("Período", 240, 120, painel, d =>
            {
                // Only dates are compared; times are ignored. A false result shows a warning and
                // keeps the dialog open. Example: a 1st-to-31st span is 30 days, so it passes with
                // maximoDeDias 30 and is refused with 29.
                if (tbDataInicial.Value.Date > tbDataFinal.Value.Date)
                    return Recusa(d, "A data inicial não pode ser superior à data final!");
                if ((tbDataFinal.Value.Date - tbDataInicial.Value.Date).TotalDays > maximoDeDias)
                    return Recusa(d, $"O período informado não pode ultrapassar {maximoDeDias} dias!");
                return true;
            }))
            {
                if (dialogo.ShowDialog(Dono(form)) != DialogResult.OK) return false;
                // The time part is dropped before the dates are written back.
                periodo.DataInicial = tbDataInicial.Value.Date;
                periodo.DataFinal = tbDataFinal.Value.Date;
                return true;
            }
        }

        internal static UnidadeDeMedidaDTO SelecionaUnidadeDeMedida(Form form, List<UnidadeDeMedidaDTO> unidades)
        {
            var itens = new ExtendedSelectableList();
            foreach (var unidade in unidades)
                itens.AddItem(new SelectableItem { Id = unidade.Id, Caption = unidade.Abreviatura, Objeto = unidade });
            return SelecionaItem(form, "Selecione a unidade de medida", null, itens)?.Objeto as UnidadeDeMedidaDTO;
        }

        internal static DateTime? AjustaDataDeVencimento(Form form, DateTime vencimento)
        {
            // A Saturday moves two days and a Sunday one day, both to the following Monday;
            // weekdays are unchanged.
            var sugestao = vencimento.AddDays(vencimento.DayOfWeek == DayOfWeek.Saturday ? 2 : vencimento.DayOfWeek == DayOfWeek.Sunday ? 1 : 0);
            var painel = new Panel();
            var tbVencimento = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(130, 52), Width = 110, Value = sugestao.Date };
            // The day name comes from the current culture.
            var lbAviso = new Label { Text = $"O vencimento em {vencimento:dd/MM/yyyy} cai em {vencimento:dddd}, final de semana.", Location = new Point(12, 14), Size = new Size(330, 30) };
            painel.Controls.AddRange(new Control[] { lbAviso, Rotulo("Novo vencimento:", 12, 56), tbVencimento });
            // There is no validator, so any date the user picks is accepted, even another weekend
            // day.
            using (var dialogo = Dialogo("Vencimento em final de semana", 350, 130, painel, null))
                return dialogo.ShowDialog(Dono(form)) == DialogResult.OK ? tbVencimento.Value.Date : (DateTime?)null;
        }

        internal static void ApresentaLancamentoContabil(Form form, LancamentoContabilDTO lancamento)
        {
            // A one-row grid showing the single entry.
            var grid = Grade(new List<LancamentoContabilDTO> { lancamento },
                Coluna("Id", "Lançamento", 90, null), Coluna("NomeDoAnoAgricola", "Ano agrícola", 160, null), Coluna("Valor", "Valor", 120, "#,##0.00"));
            using (var dialogo = Consulta($"Lançamento contábil {lancamento.Id}", 400, 140, grid))
                dialogo.ShowDialog(Dono(form));
        }

        internal static void ApresentaHistoricoDeTransacoes(Form form, string tabela, int idRegistro, string titulo)
        {
            // The transactions are fetched before the dialog is built.
            var transacoes = RestClient.Get<List<Servidor.Transacao>>("AdministracaoAPI/Transacoes/Lista", tabela, idRegistro);
            var grid = Grade(transacoes, Coluna("Data", "Data", 120, "dd/MM/yyyy HH:mm"), Coluna("Usuario", "Usuário", 120, null),
                Coluna("Operacao", "Operação", 100, null), Coluna("Descricao", "Descrição", 300, null));
            using (var dialogo = Consulta("Histórico de transações - " + titulo, 660, 320, grid))
                dialogo.ShowDialog(Dono(form));
        }

        internal static void ApresentaDocumentoPdf(string caminhoDoPdf)
        {
            PdfUtility.PdfViewer.View(caminhoDoPdf);
        }

        internal static bool EditaArgumentosParaBusca(Form form, List<CampoDeBuscaVO> campos, ArgumentosParaBuscaDTO argumentos)
        {
            var painel = new Panel();
            var cbCampo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 250, DisplayMember = "Nome" };
            cbCampo.Items.AddRange(campos.Cast<object>().ToArray());
            // Selects the same instance as the current argument, otherwise a field with the same
            // Nome, otherwise the first field. With an empty list, nothing is selected.
            cbCampo.SelectedItem = campos.FirstOrDefault(c => c == argumentos.Campo) ?? campos.FirstOrDefault(c => c.Nome == argumentos.Campo?.Nome) ?? campos.FirstOrDefault();
            var tbTexto = new TextBox { Location = new Point(100, 42), Width = 250, Text = argumentos.Texto };
            painel.Controls.AddRange(new Control[] { Rotulo("Procurar em:", 12, 16), cbCampo, Rotulo("Texto:", 12, 46), tbTexto });
            // Blank or whitespace-only text is refused; because of ||, Recusa runs only in that
            // case.
            using (var dialogo = Dialogo("Procurar", 370, 120, painel, d => !string.IsNullOrWhiteSpace(tbTexto.Text) || Recusa(d, "Informe o texto a procurar!")))
            {
                if (dialogo.ShowDialog(Dono(form)) != DialogResult.OK) return false;
                argumentos.Campo = (CampoDeBuscaVO)cbCampo.SelectedItem;
                // The text is stored trimmed.
                argumentos.Texto = tbTexto.Text.Trim();
                return true;
            }
        }

        // The split is edited on a copy; the lines come back into classificacao only when the dialog is confirmed.
        internal static bool EditaClassificacaoContabil(Form form, string titulo, bool modoConsulta, ClassificacaoContabilDTO classificacao)
        {
            var copia = classificacao.Clona();
            using (var view = new ClassificacaoContabilView(titulo ?? "Classificação contábil", modoConsulta, copia))
            {
                // In consultation mode, even OK returns false and the copy is discarded.
                if (view.ShowDialog(Dono(form)) != DialogResult.OK || modoConsulta) return false;
                if (classificacao.Itens == null) classificacao.Itens = new List<ClassificacaoContabilDTO.Item>();
                // The existing list is cleared and refilled rather than replaced, so other holders
                // of that list see the new lines.
                classificacao.Itens.Clear();
                classificacao.Itens.AddRange(copia.Itens);
                return true;
            }
        }

        internal static bool EditaClienteFornecedor(Form form, ClienteFornecedorDTO fornecedor, bool modoConsulta)
        {
            using (var view = new ClienteFornecedorView(fornecedor, modoConsulta))
                return view.ShowDialog(Dono(form)) == DialogResult.OK && !modoConsulta;
        }

        internal static bool EditaUnidadeDeMedida(Form form, UnidadeDeMedidaDTO unidade)
        {
            using (var view = new UnidadeDeMedidaView(unidade))
                return view.ShowDialog(Dono(form)) == DialogResult.OK;
        }

        // The chart of accounts, filtered as typed (code, classification or name); only analytic accounts (the deepest level)
        // unless incluiSinteticas.
        internal static ContaContabilDTO SelecionaContaContabil(Form form, bool incluiSinteticas)
        {
            var maiorGrau = Cache.ContaContabilCache.MaiorGrau;
            // Accounts are sorted by their classification string.
            var contas = Cache.ContaContabilCache.Contas.Where(c => incluiSinteticas || c.Grau == maiorGrau).OrderBy(c => c.Classificacao).ToList();
            var tbFiltro = new TextBox { Dock = DockStyle.Top };
            var grid = Grade(contas, Coluna("CodigoReduzido", "Código", 70, null), Coluna("Classificacao", "Classificação", 110, null), Coluna("Nome", "Nome", 300, null));
            tbFiltro.TextChanged += (s, e) =>
            {
                // The typed text is upper-cased. The code must match exactly, the classification
                // must start with the text (compared as typed, upper-cased), and the name may
                // contain it in any case. Empty text shows every account again.
                var texto = tbFiltro.Text.Trim().ToUpper();
                grid.DataSource = contas.Where(c => texto.Length == 0 || c.CodigoReduzido.ToString() == texto
                    || (c.Classificacao ?? "").StartsWith(texto) || (c.Nome ?? "").ToUpper().Contains(texto)).ToList();
            };
            var painel = new Panel();
            // The Top filter box is added after the Fill grid so it is docked first and keeps its
            // strip.
            painel.Controls.Add(grid);
            painel.Controls.Add(tbFiltro);
            // OK is refused when there is no current row, for example when the filter matches
            // nothing.
            using (var dialogo = Dialogo("Selecione a conta contábil", 500, 400, painel, d => grid.CurrentRow != null || Recusa(d, "Selecione uma conta!")))
            {
                // Resizable, overriding the fixed border set by FormataDialogo.
                dialogo.FormBorderStyle = FormBorderStyle.Sizable;
                // A double-click on a data row (header clicks give RowIndex -1) accepts directly;
                // the validator is skipped because the clicked row already exists.
                grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) dialogo.DialogResult = DialogResult.OK; };
                if (dialogo.ShowDialog(Dono(form)) != DialogResult.OK) return null;
                return grid.CurrentRow?.DataBoundItem as ContaContabilDTO;
            }
        }

        // Lists the documents linked to the record; "Abrir" (or a double click) opens the chosen one.
        internal static void ConsultaDocumentosVinculados(Form form, string nomeDoArquivo, string origem, int idOrigem)
        {
            var documentos = DocumentosVinculados.Lista(origem, idOrigem);
            // With no documents, only an information message is shown and no list opens.
            if (!documentos.Any())
            {
                showMessage(form, $"Nenhum documento vinculado a {nomeDoArquivo}.", MessageBoxIcon.Information);
                return;
            }
            var grid = Grade(documentos, Coluna("Nome", "Nome", 260, null), Coluna("Extensao", "Tipo", 50, null), Coluna("ArquivadoEm", "Arquivado em", 110, "dd/MM/yyyy HH:mm"),
                Coluna("NomeUsuario", "Usuário", 100, null), Coluna("Tamanho", "Tamanho (KB)", 80, "#,##0"));
            using (var dialogo = Consulta("Documentos vinculados - " + nomeDoArquivo, 640, 300, grid))
            {
                void abre()
                {
                    // Does nothing when no row is selected.
                    if (!(grid.CurrentRow?.DataBoundItem is Servidor.Arquivo documento)) return;
                    try
                    {
                        showWaitCursor();
                        DocumentosVinculados.Abre(documento.Id);
                    }
                    catch (Exception ex)
                    {
                        // Errors appear over the list dialog, which stays open.
                        showMessage(dialogo, ex);
                    }
                    finally
                    {
                        showDefaultCursor();
                    }
                }
                var btAbrir = new Button { Text = "Abrir", Width = 80 };
                btAbrir.Click += (s, e) => abre();
                grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) abre(); };
                // The Consulta strip is the only FlowLayoutPanel on the form. Because it flows
                // right to left, Abrir lands to the left of Fechar.
                dialogo.Controls.OfType<FlowLayoutPanel>().First().Controls.Add(btAbrir);
                dialogo.ShowDialog(Dono(form));
            }
        }

        // The OK/Cancel strip of the code-built dialogs: OK closes with OK only when valida (if any) accepts.
        internal static FlowLayoutPanel PainelDeBotoes(Form form, Func<bool> valida)
        {
            var btOk = new Button { Text = "OK", Width = 80 };
            var btCancelar = new Button { Text = "Cancelar", Width = 80, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so the dialog closes only when this handler sets
            // one after validation. Enter follows the same path through AcceptButton. Cancel
            // closes through its own DialogResult, and Escape does the same through CancelButton.
            btOk.Click += (s, e) => { if (valida == null || valida()) form.DialogResult = DialogResult.OK; };
            var painel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            // Right to left: Cancelar is placed at the far right, with OK to its left.
            painel.Controls.AddRange(new Control[] { btCancelar, btOk });
            form.AcceptButton = btOk;
            form.CancelButton = btCancelar;
            return painel;
        }

        internal static void FormataDialogo(Form form, string titulo, int largura, int altura)
        {
            form.Text = titulo;
            form.ClientSize = new Size(largura, altura);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
        }

        private static Form Dialogo(string titulo, int largura, int altura, Control conteudo, Func<Form, bool> valida)
        {
            var form = new Form();
            FormataDialogo(form, titulo, largura, altura);
            // Docking is laid out from the last-added control backwards. Adding the button strip
            // after the Fill content gives the strip its bottom space first and keeps the content
            // from covering it.
            conteudo.Dock = DockStyle.Fill;
            form.Controls.Add(conteudo);
            // The form-taking validator is wrapped so it receives this dialog, which Recusa then
            // uses as the owner of its warning.
            form.Controls.Add(PainelDeBotoes(form, valida == null ? (Func<bool>)null : () => valida(form)));
            return form;
        }

        private static Form Consulta(string titulo, int largura, int altura, DataGridView grid)
        {
            var form = new Form();
            FormataDialogo(form, titulo, largura, altura);
            form.FormBorderStyle = FormBorderStyle.Sizable;
            // Fechar closes with Cancel; callers of Consulta ignore the result.
            var btFechar = new Button { Text = "Fechar", Width = 80, DialogResult = DialogResult.Cancel };
            var painel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            painel.Controls.Add(btFechar);
            form.Controls.Add(grid);
            form.Controls.Add(painel);
            form.CancelButton = btFechar;
            return form;
        }

        private static DataGridView Grade(object dados, params DataGridViewColumn[] colunas)
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill, AutoGenerateColumns = false, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window
            };
            // AutoGenerateColumns is false, so only these columns show, each bound through its
            // DataPropertyName.
            grid.Columns.AddRange(colunas);
            grid.DataSource = dados;
            return grid;
        }

        private static DataGridViewColumn Coluna(string propriedade, string titulo, int largura, string formato)
        {
            var coluna = new DataGridViewTextBoxColumn { DataPropertyName = propriedade, HeaderText = titulo, Width = largura };
            if (formato != null)
            {
                coluna.DefaultCellStyle.Format = formato;
                // Number formats starting with "#" (such as "#,##0.00") are right-aligned; date
                // formats like "dd/MM/yyyy HH:mm" stay left.
                if (formato.StartsWith("#")) coluna.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            }
            return coluna;
        }

        private static Label Rotulo(string texto, int x, int y)
        {
            return new Label { Text = texto, Location = new Point(x, y), AutoSize = true };
        }

        /// <summary>
        /// Always false, so validators can write `condition || Recusa(...)`. The warning is owned
        /// by the dialog being validated.
        /// </summary>
        private static bool Recusa(Form form, string mensagem)
        {
            showMessage(form, mensagem, MessageBoxIcon.Warning);
            return false;
        }
    }
}
