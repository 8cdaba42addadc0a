/*
 * Imports sample NF-e XML files through NFeDeserializer and NotaFiscalDeCompraFactory and checks
 * the purchase invoice the factory builds. The helper cria opens a session and reads the file, by
 * absolute path or from the dados folder beside the test assembly. It then passes fixed company,
 * supplier, agricultural-year and state-registration records to Cria. Variant inputs are made by
 * copying a sample to a temporary file with a text replacement, so one sample serves several
 * cases.
 */
using System;
using System.IO;
using DataTransfer.DTO;
using Infra.NFe;
using ValnoVia.Factory;
using Xunit;

namespace ValnoVia.Tests
{
    public class NotaFiscalDeCompraFactoryTests
    {
        private static NotaFiscalDeCompraDTO cria(string arquivo)
        {
            Telas.AbreSessao();
            // Relative names resolve against the dados folder under the base directory. The
            // temporary files used below are rooted and are read as they are.
            var nfe = new NFeDeserializer().Deserialize(Path.IsPathRooted(arquivo) ? arquivo : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados", arquivo));
            // Only one agricultural year is offered, id 3, whose range holds the 2024 sample's
            // issue date. The supplier passed here is id 7, and both ids reappear on the imported
            // invoice.
            return new NotaFiscalDeCompraFactory().Cria(nfe,
                new EmpresaDTO { Id = 1, Nome = "Fazenda Modelo", RazaoSocial = "FAZENDA MODELO S.A.", CnpjCpf = "11.444.777/0001-61" },
                new ClienteFornecedorDTO { Id = 7, Nome = "FORNECEDORA EXEMPLO LTDA", CpfCnpj = "11.222.333/0001-81" },
                new[] { new AnoAgricolaDTO { Id = 3, AnoFormatado = "2023/2024", DataInicial = new DateTime(2023, 7, 1), DataFinal = new DateTime(2024, 6, 30) } },
                new InscricaoEstadualDTO { Id = 5, Numero = "222333444555" });
        }

        [Fact]
        public void ImportaNFe400ComItensImpostosEAjusteDeDesconto()
        {
            var nota = cria("nfe400.xml");

            Assert.Equal(1234, nota.NumeroNotaFiscal);
            Assert.Equal(new DateTime(2024, 3, 15), nota.DataDeEmissao);
            Assert.Equal(new DateTime(2024, 4, 15), nota.DataDeVencimento);
            Assert.Equal("35240311222333000181550010000012341123456781", nota.ChaveDeAcesso);
            Assert.Equal(3, nota.IdAnoAgricola);
            Assert.Equal(7, nota.IdFornecedor);
            Assert.Equal(2, nota.Itens.Count);

            var parafuso = nota.Itens[0];
            Assert.Equal("UN", parafuso.AbreviaturaDaUnidade);
            Assert.Equal(10m, parafuso.Quantidade);
            Assert.Equal(2.5m, parafuso.ValorUnitario);
            Assert.Equal("00", parafuso.CstIcmsOrigem);
            Assert.Equal(4.32m, parafuso.ValorIcms);
            Assert.Equal(1.20m, parafuso.ValorIpi);
            Assert.Equal("01", parafuso.CstPis);
            Assert.Equal(25.20m, parafuso.ValorLiquido);

            var oleo = nota.Itens[1];
            Assert.Equal("1", oleo.OrigemMercadoria);
            Assert.Equal("20", oleo.CstIcmsOrigem);
            Assert.Equal(40m, oleo.ValorBcIcms);
            Assert.Equal(0.65m, oleo.AliquotaPis);
            Assert.Equal(60m, oleo.ValorBcCofins);
            Assert.Equal(1.80m, oleo.ValorCofins);
            Assert.Equal(60m, oleo.ValorLiquido);

            // The items' net total (85.20) exceeds vNF (82.80): the difference becomes the invoice discount.
            Assert.Equal(2.40m, nota.ValorDoDesconto);
        }

        // Issued late in the evening at -04:00, which is already the next day in UTC and at -03:00.
        [Fact]
        public void DataDeEmissaoEADoDocumentoEmQualquerFuso()
        {
            var arquivo = Path.GetTempFileName();
            // Copies the sample to a temporary file with the issue timestamp moved to 23:10 at
            // −04:00.
            File.WriteAllText(arquivo, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados", "nfe400.xml")).Replace("2024-03-15T10:30:00-03:00", "2024-03-15T23:10:00-04:00"));

            var nota = cria(arquivo);

            // DataDeEmissao keeps the calendar day written in the file, not a day shifted by any
            // time-zone conversion.
            Assert.Equal(new DateTime(2024, 3, 15), nota.DataDeEmissao);
        }

        [Fact]
        public void RecusaNotaDeHomologacao()
        {
            // The factory refuses the homologation sample with a plain Exception whose message
            // names it.
            var erro = Assert.Throws<Exception>(() => cria("nfe400-homologacao.xml"));
            Assert.Contains("homologação", erro.Message);
        }

        [Fact]
        public void ImportaNFe310()
        {
            var nota = cria("nfe310.xml");

            Assert.Equal(987, nota.NumeroNotaFiscal);
            Assert.Single(nota.Itens);
            Assert.Equal(7.20m, nota.Itens[0].ValorIcmsSt);
            // The 7.20 of substitution tax is included in the item's 107.20 net.
            Assert.Equal(107.20m, nota.Itens[0].ValorLiquido);
        }

        // The 3.10 sample as a 2.00 invoice whose item is taxed under group 51 or 70: the origin is orig's code, and
        // group 70's substitution tax goes into the item and its net value.
        [Theory]
        [InlineData("<ICMS51><orig>2</orig><CST>51</CST></ICMS51>", "2", "51", 0, 0, 100)]
        [InlineData("<ICMS70><orig>1</orig><CST>70</CST><modBC>3</modBC><pRedBC>10.00</pRedBC><vBC>90.00</vBC><pICMS>18.00</pICMS><vICMS>16.20</vICMS>" +
                    "<modBCST>4</modBCST><vBCST>140.00</vBCST><pICMSST>18.00</pICMSST><vICMSST>9.00</vICMSST></ICMS70>", "1", "70", 140, 9, 109)]
        public void ImportaNFe200ComIcms51E70(string icms, string origem, string cst, double baseSt, double valorSt, double valorLiquido)
        {
            var arquivo = Path.GetTempFileName();
            // Turns the 3.10 sample into a 2.00 one: the version attribute changes, and the
            // timestamped dhEmi becomes a date-only dEmi.
            var xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados", "nfe310.xml")).Replace("versao=\"3.10\"", "versao=\"2.00\"")
                .Replace("<dhEmi>2016-05-10T09:00:00-03:00</dhEmi>", "<dEmi>2016-05-10</dEmi>");
            // Swaps the sample's ICMS10 group for the case's group. Without the Singleline option,
            // the pattern matches only when the group sits on a single line.
            File.WriteAllText(arquivo, System.Text.RegularExpressions.Regex.Replace(xml, "<ICMS10>.*</ICMS10>", icms));

            var item = Assert.Single(cria(arquivo).Itens);

            Assert.Equal((origem, cst), (item.OrigemMercadoria, item.CstIcmsOrigem));
            // InlineData cannot hold decimals, so the expected values arrive as doubles and are
            // cast. Group 70 adds its 9.00 of ST to give a 109 net, while group 51 carries no ST
            // and keeps 100.
            Assert.Equal(((decimal)baseSt, (decimal)valorSt, (decimal)valorLiquido), (item.ValorBcIcmsSt, item.ValorIcmsSt, item.ValorLiquido));
        }
    }
}
