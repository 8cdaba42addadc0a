using System;
using System.Linq;
using System.Windows.Forms;
using DataTransfer.DTO;
using Facilities.Caches;
using Facilities.classes;
using GRBase.generico;
using WebserviceClients.Rest;
using WebserviceClients.Services;
using Xunit;

namespace ValnoVia.Tests
{
    // The registers the invoice screens create through the base forms' dialogs, and the shared documents and parameters stores.
    public class CadastrosEDocumentosTests
    {
        public CadastrosEDocumentosTests()
        {
            Telas.AbreSessao();
            Servidor.Banco.Reinicia();
        }

        // The supplier the XML import builds is saved by the editor and found again by the cache reloaded from the store;
        // the same CNPJ can't be registered twice.
        [Fact]
        public void FornecedorNovoESalvoEVistoPeloCache()
        {
            var fornecedor = new ClienteFornecedorDTO
            {
                IsFornecedor = true, Juridica = true, Ativo = true, Cnpj = "11222333000181", Nome = "Agro Sul Insumos Ltda", IdMunicipio = 1,
                Municipio = Cache.MunicipioCache.Consulta(1), FormaDeCobranca = "Não especificado"
            };
            var dialogos = Telas.Responde(() => Assert.True(new GenericFormModal().EditaClienteFornecedor(fornecedor, false)));
            Assert.Equal(new[] { "ClienteFornecedorView" }, dialogos.Select(d => d.Tipo));
            Assert.NotEqual(0, fornecedor.Id);
            Assert.NotNull(fornecedor.TimeStamp);

            Cache.ClienteFornecedorCache.Carrega();
            var lido = Cache.ClienteFornecedorCache.ConsultaPeloCnpjCpf("11.222.333/0001-81");
            Assert.Equal(fornecedor.Id, lido.Id);
            Assert.Equal("11222333000181", lido.CpfCnpj);
            Assert.Equal(20, lido.IdContaFornecedor);
            Assert.Contains(lido, Cache.ClienteFornecedorCache.FornecedoresAtivos);

            var erro = Assert.ThrowsAny<Exception>(() => RestClient.Post<IdentificadorDTO>("FinanceiroAPI/ClientesFornecedores/SalvaClienteFornecedor",
                new ClienteFornecedorDTO { Nome = "Outro", Juridica = true, Cnpj = "11222333000181", IsFornecedor = true }));
            Assert.Contains("já cadastrado", erro.Message);
        }

        // A unit included from the import is saved with its factor to kg following its basic unit, and the reloaded cache finds it.
        [Fact]
        public void UnidadeNovaESalvaEVistaPeloCache()
        {
            var unidade = new UnidadeDeMedidaDTO { Abreviatura = "BAG" };
            Telas.Responde(() => Assert.True(new GenericFormModal().EditaUnidadeDeMedida(unidade)), DialogResult.OK, dialogo =>
            {
                Telas.Campo<TextBox>(dialogo, "tbMultiplo").Text = "25";
                Telas.Campo<ComboBox>(dialogo, "cbUnidadeBasica").SelectedValue = 1;
            });
            Assert.NotEqual(0, unidade.Id);
            Assert.Equal(25m, unidade.FatorDeConversaoParaKg);

            Cache.UnidadeDeMedidaCache.Carrega();
            var lida = Cache.UnidadeDeMedidaCache.Consulta("bag");
            Assert.Equal(unidade.Id, lida.Id);
            Assert.Contains(lida.Id, Cache.UnidadeDeMedidaCache.UnidadesAtivasCompativeis(new ItemDeEstoqueDTO { IdUnidade = 1 }).Select(u => u.Id));
            Assert.ThrowsAny<Exception>(() => RestClient.Post<IdentificadorDTO>("EstoquesAPI/UnidadesDeMedida/Salva", new UnidadeDeMedidaDTO { Abreviatura = "Bag", Multiplo = 1 }));
        }

        // The split is refused while a line lacks what its account requires or the lines don't add up to the total; it is edited
        // on a copy whose lines come back once confirmed.
        [Fact]
        public void ClassificacaoContabilValidaELinhasVoltamNaConfirmacao()
        {
            var classificacao = new ClassificacaoContabilDTO
            {
                IdEmpresa = 1, Itens = new System.Collections.Generic.List<ClassificacaoContabilDTO.Item> { new ClassificacaoContabilDTO.Item { Valor = 100, IdContaContabil = 30 } }
            };
            void completa(GRBase.contabil.ViewModels.ClassificacaoContabilViewModel vm, decimal percentual)
            {
                vm.Linhas[0].IdCentroDeCustos = 1;
                vm.Linhas[0].IdUnidadeDeNegocio = 2;
                vm.AdicionaLinha();
                vm.Linhas[1].CodigoDaContaContabil = 402;
                vm.Linhas[1].IdCentroDeCustos = 1;
                vm.Linhas[1].IdUnidadeDeNegocio = 2;
                vm.Linhas[1].Percentual = 40;
                vm.Linhas[0].Percentual = percentual;
            }
            using (var view = new GRBase.contabil.Views.ClassificacaoContabilView("Classificação", false, classificacao.Clona()))
            {
                var mensagens = Telas.Responde(() => Assert.False((bool)Telas.Chama(view, "Valida")));
                Assert.Contains("exige o centro de custos", mensagens.Single().Texto);
                completa(view.ViewModel, 100);
                mensagens = Telas.Responde(() => Assert.False((bool)Telas.Chama(view, "Valida")));
                Assert.Contains("difere do valor total em -40,00", mensagens.Single().Texto);
            }
            Assert.Single(classificacao.Itens);

            Telas.Responde(() => Assert.True(new GenericFormModal().EditaClassificacaoContabil(false, classificacao)), DialogResult.OK,
                dialogo => completa(((GRBase.contabil.Views.ClassificacaoContabilView)dialogo).ViewModel, 60));
            Assert.Equal(new[] { 60m, 40m }, classificacao.Itens.Select(i => i.Valor));
            Assert.Equal(new int?[] { 30, 31 }, classificacao.Itens.Select(i => i.IdContaContabil));
        }

        // A saved document is listed with its record (without bytes) and read back whole; the XML export finds the invoice's XML.
        [Fact]
        public void DocumentoSalvoEListadoComSeuRegistro()
        {
            var dados = new byte[] { 60, 110, 102, 101, 62 };
            var arquivo = new ArquivoDTO { IdPasta = 1, Nome = "NF 123", Extensao = ".XML", Dados = dados, Origem = "Nota Fiscal de Fornecedor", IdOrigem = 7 };
            var id = Administracao.SalvaArquivo(Login.SessionId, arquivo).Id;

            var vinculados = RestClient.Get<DocumentosVinculadosDTO>("AdministracaoAPI/DocumentosVinculados", "Nota Fiscal de Fornecedor", 7);
            Assert.Equal(id, vinculados.Itens.Single().Id);
            Assert.Empty(RestClient.Get<DocumentosVinculadosDTO>("AdministracaoAPI/DocumentosVinculados", "Mapa de Cotação", 7).Itens);
            Assert.Equal(dados, Administracao.ConsultaArquivo(Login.SessionId, id).Dados);
            Assert.Null(Administracao.ConsultaArquivo(Login.SessionId, id + 1));
            Assert.Equal("NF 123", RestClient.Post<System.Collections.Generic.List<ArquivoDTO>>("AdministracaoAPI/Arquivos/ListaXmlsDeNotasFiscaisDeEntrada", new[] { 7, 8 }).Single().Nome);
        }

        // The parameter saved is read by the reloaded cache; a save with the TimeStamp it replaced is refused.
        [Fact]
        public void ParametroSalvoComTimeStampAtual()
        {
            Cache.ParametroDeSistemaCache.Carrega();
            var pasta = Cache.ParametroDeSistemaCache.Consulta("ID_PASTA_ANEXOS");
            var antigo = pasta.TimeStamp;
            pasta.Valor = "2";
            pasta.TimeStamp = Administracao.SalvaParametroDeSistema(Login.SessionId, pasta).TimeStamp;
            Cache.ParametroDeSistemaCache.Carrega();
            Assert.Equal(2, Cache.ParametroDeSistemaCache.ValorDeParametroAsInt("ID_PASTA_ANEXOS"));

            var velho = Cache.ParametroDeSistemaCache.Consulta("ID_PASTA_ANEXOS");
            velho.TimeStamp = antigo;
            Assert.ThrowsAny<Exception>(() => Administracao.SalvaParametroDeSistema(Login.SessionId, velho));
        }

        // The companies filter of the incoming-invoice list: the ids follow the user's checks and are announced as they change.
        [Fact]
        public void SelecaoDeEmpresasAcompanhaAsMarcas()
        {
            var selecao = new GRBase.UserControls.SelecaoDeEmpresasViewModel { Empresas = Cache.EmpresaCache.Empresas, IdsSelecionados = new System.Collections.Generic.List<int> { 2 } };
            var avisos = new System.Collections.Generic.List<string>();
            selecao.PropertyChanged += (s, e) => avisos.Add(e.PropertyName);
            Assert.Equal(new[] { 2 }, selecao.Itens.Where(i => i.Selecionado).Select(i => i.Id));
            Assert.Null(selecao.IsTodosSelecionados);

            selecao.Itens.First(i => i.Id == 1).Selecionado = true;
            Assert.Equal(new[] { 1, 2 }, selecao.IdsSelecionados.OrderBy(i => i));
            Assert.Contains("IdsSelecionados", avisos);

            selecao.IsTodosSelecionados = true;
            Assert.Equal(Cache.EmpresaCache.Empresas.Select(e => e.Id).OrderBy(i => i), selecao.IdsSelecionados.OrderBy(i => i));
        }
    }
}
