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
            Assert.Equal("11.222.333/0001-81", lido.CpfCnpj);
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
    }
}
