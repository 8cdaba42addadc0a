// Part of the stand-in for the ERP server: the purchase invoices (notas fiscais de fornecedores) — save, consult, delete,
// the lists, the coupons they cover, and their integration with payables and accounting entries.
using System;
using System.Collections.Generic;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using DataTransfer.Proxy;
using Domain.entity;
using Infra.Type;
using Infra.TypeExtension;

namespace Servidor
{
    // A link between an invoice and what settles it: a payable ("CONTA A PAGAR") or an accounting entry ("LANCAMENTO CONTABIL").
    public class IntegracaoDeNotaFiscal
    {
        public int Id { get; set; }
        public int IdNotaFiscal { get; set; }
        public DateTime Data { get; set; }
        public string TipoDeIntegracao { get; set; }
        public int IdObjeto { get; set; }
        public decimal ValorDoObjeto { get; set; }
        public decimal Valor { get; set; }
    }

    public class ExclusaoRegistrada
    {
        public DateTime Data { get; set; }
        public string Tabela { get; set; }
        public int IdRegistro { get; set; }
        public bool CanceladaPeloFornecedor { get; set; }
        public string Justificativa { get; set; }
    }

    public static partial class ComprasAPI
    {
        public const string OrigemNotaDeFornecedor = "Nota Fiscal de Fornecedor";
        public const string TipoContaAPagar = "CONTA A PAGAR";
        public const string TipoLancamentoContabil = "LANCAMENTO CONTABIL";
        private const string TabelaDeNotas = "NOTAS FISCAIS DE FORNECEDORES";
        // The models of the fiscal coupons an invoice may cover.
        private static readonly string[] ModelosDeCupons = { "2D", "59", "65" };

        private static List<NotaFiscalDeCompraDTO> NotasFiscaisDeCompra => Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra");
        private static List<IntegracaoDeNotaFiscal> Integracoes => Banco.Conjunto<IntegracaoDeNotaFiscal>("IntegracoesDeNotasFiscais");
        private static List<LancamentoContabil> Lancamentos => Banco.Conjunto<LancamentoContabil>("LancamentosContabeis");

        private static decimal ValorIntegrado(int idNota) => Integracoes.Where(i => i.IdNotaFiscal == idNota).Sum(i => i.Valor);

        private static NotaFiscalDeCompraDTO NotaArmazenada(int idNota) => NotasFiscaisDeCompra.FirstOrDefault(n => n.Id == idNota);

        private static ConhecimentoDeTransporteDTO FreteDaNota(int idNota) => ConhecimentosDeTransporte.FirstOrDefault(c => c.Origem == OrigemNotaDeFornecedor && c.IdOrigem == idNota);

        // The stored invoice with the values computed at read time (integrated value, entry, freight, company).
        private static NotaFiscalDeCompraDTO NotaCompleta(NotaFiscalDeCompraDTO armazenada)
        {
            var nota = Banco.Copia<NotaFiscalDeCompraDTO>(armazenada);
            nota.ValorIntegrado = ValorIntegrado(nota.Id);
            nota.IsPossuiIntegracoesComContasAPagar = Integracoes.Any(i => i.IdNotaFiscal == nota.Id && i.TipoDeIntegracao == TipoContaAPagar);
            var lancamento = ContabilidadeGerencialAPI.ConsultaLancamentoContabilPorOrigem("NotaFiscalDeFornecedor", nota.Id);
            nota.LancamentoContabil = lancamento == null ? new LancamentoContabilDTO() : Banco.Copia<LancamentoContabilDTO>(lancamento);
            nota.ConhecimentoDeTransporte = Banco.Copia<ConhecimentoDeTransporteDTO>(FreteDaNota(nota.Id));
            // The editor reads the withholdings and referenced invoices of every invoice: one stored without them comes with none.
            if (nota.Retencoes == null) nota.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO { Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>() };
            if (nota.NotasReferenciadas == null) nota.NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>();
            foreach (var item in (IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)nota.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>())
                item.ClassificacaoDoProduto = item.IdClassificacaoDeProduto == null ? null : Banco.Copia<ClassificacaoDeProdutoDTO>(GraosAPI.ConsultaClassificacaoDeProduto(item.IdClassificacaoDeProduto.Value));
            var empresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == nota.Empresa?.Id);
            if (empresa != null)
                nota.Empresa = EmpresaDaNota(empresa);
            return nota;
        }

        public static NotaFiscalDeCompraDTO.EmpresaDTO EmpresaDaNota(EmpresaDTO empresa)
        {
            return new NotaFiscalDeCompraDTO.EmpresaDTO { Id = empresa.Id, CnpjCpf = new string((empresa.CnpjCpf ?? "").Where(char.IsDigit).ToArray()), NomeFantasia = empresa.Nome, RazaoSocial = empresa.RazaoSocial };
        }

        public static NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompra(int idNota)
        {
            return NotaCompleta(NotaArmazenada(idNota) ?? throw new Exception("Nota fiscal não encontrada!"));
        }

        public static List<NotaFiscalDeCompraDTO> ListaNotasFiscaisDeCompraIdentificadas(int[] ids)
        {
            return ids.Select(NotaArmazenada).Where(n => n != null).Select(NotaCompleta).ToList();
        }

        public static NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompraPelaChaveOuNumero(string chaveDeAcesso, int idFornecedor, int numeroNotaFiscal, string serieNotaFiscal)
        {
            var nota = Duplicata(0, chaveDeAcesso, idFornecedor, numeroNotaFiscal, serieNotaFiscal);
            return nota == null ? null : NotaCompleta(nota);
        }

        private static NotaFiscalDeCompraDTO Duplicata(int idNota, string chaveDeAcesso, int idFornecedor, int numeroNotaFiscal, string serieNotaFiscal)
        {
            var outras = NotasFiscaisDeCompra.Where(n => n.Id != idNota).ToList();
            return (string.IsNullOrWhiteSpace(chaveDeAcesso) ? null : outras.FirstOrDefault(n => n.ChaveDeAcesso == chaveDeAcesso))
                ?? outras.FirstOrDefault(n => n.IdFornecedor == idFornecedor && n.NumeroNotaFiscal == numeroNotaFiscal && (n.SerieNotaFiscal ?? "").Trim() == (serieNotaFiscal ?? "").Trim());
        }

        // --- the lists ---

        private static NotasFiscaisDeEntradaDTO.Nota Linha(NotaFiscalDeCompraDTO nota)
        {
            var itens = (IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)nota.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>();
            var frete = FreteDaNota(nota.Id);
            var empresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == nota.Empresa?.Id);
            var documento = nota.CnpjCpfDoFornecedor ?? "";
            var linha = new NotasFiscaisDeEntradaDTO.Nota
            {
                Id = nota.Id,
                NumeroNotaFiscal = nota.NumeroNotaFiscal,
                SerieNotaFiscal = nota.SerieNotaFiscal,
                DataDeEmissao = nota.DataDeEmissao,
                DataDeEntrada = nota.DataDeEntrada,
                DataDeVencimento = nota.DataDeVencimento,
                IdTipoDeEntrada = nota.IdTipoDeEntrada,
                ChaveDeAcesso = nota.ChaveDeAcesso,
                CodigoDocumentoFiscalIcms = nota.CodigoDocumentoFiscalIcms,
                ModalidadeFrete = nota.ModalidadeFrete,
                Tag1 = nota.Tag1,
                SituacaoDeCompraSemOrdem = nota.SituacaoDeCompraSemOrdem,
                ValorBruto = nota.ValorTotalDosProdutos,
                ValorLiquido = nota.ValorLiquido,
                ValorContasAPagar = ValorIntegrado(nota.Id),
                ValorTotalLiquidoFrete = frete == null || frete.ValorTotalLiquido == 0 ? (decimal?)null : frete.ValorTotalLiquido,
                IdConhecimentoDeTransporte = frete?.Id,
                Empresa = new NotasFiscaisDeEntradaDTO.Empresa { Id = nota.Empresa?.Id ?? 0, Nome = empresa?.Nome ?? nota.Empresa?.NomeFantasia },
                Fornecedor = new NotasFiscaisDeEntradaDTO.Fornecedor
                {
                    Id = nota.IdFornecedor,
                    Nome = nota.NomeDoFornecedor,
                    NomeFantasia = nota.NomeFantasiaDoFornecedor,
                    Cnpj = documento.Length == 14 ? documento : null,
                    Cpf = documento.Length == 11 ? documento : null,
                    NumeraDaInscricaoEstadual = nota.InscricaoEstadualDoFornecedor
                },
                InscricaoEstadual = nota.IdInscricaoEstadual == null ? null : new NotasFiscaisDeEntradaDTO.InscricaoEstadual { Id = nota.IdInscricaoEstadual.Value, Numero = nota.NumeroDaInscricaoEstadual },
                UnidadeDeNegocio = nota.IdUnidadeDeNegocio == null ? null : new NotasFiscaisDeEntradaDTO.UnidadeDeNegocio { Id = nota.IdUnidadeDeNegocio.Value, Nome = nota.NomeDaUnidadeDeNegocio },
                LocaisDeArmazenagem = new List<NotasFiscaisDeEntradaDTO.LocalDeArmazenagem>(),
                NumerosDasOrdensDeCompra = new List<int>(),
                NumerosDosPedidos = new List<string>()
            };
            foreach (var item in itens)
            {
                if (item.IdLocalDeArmazenagem != null && !linha.LocaisDeArmazenagem.Any(l => l.Id == item.IdLocalDeArmazenagem.Value))
                    linha.LocaisDeArmazenagem.Add(new NotasFiscaisDeEntradaDTO.LocalDeArmazenagem { Id = item.IdLocalDeArmazenagem.Value, Nome = item.NomeDoLocalDeArmazenagem });
                if (item.IdOrdemDeCompra != null && !linha.NumerosDasOrdensDeCompra.Contains(item.IdOrdemDeCompra.Value))
                {
                    linha.NumerosDasOrdensDeCompra.Add(item.IdOrdemDeCompra.Value);
                    if (!string.IsNullOrWhiteSpace(item.NumeroDoPedido))
                        linha.NumerosDosPedidos.Add(item.NumeroDoPedido);
                }
            }
            var idCliente = itens.FirstOrDefault()?.IdCliente;
            if (idCliente != null)
                linha.Cliente = new NotasFiscaisDeEntradaDTO.Cliente { Nome = Banco.Conjunto<ClienteFornecedorDTO>("ClientesFornecedores").FirstOrDefault(c => c.Id == idCliente)?.Nome };
            return linha;
        }

        private static NotasFiscaisDeEntradaDTO Lista(IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            return new NotasFiscaisDeEntradaDTO { Notas = notas.OrderBy(n => n.DataDeEntrada).ThenBy(n => n.Id).Select(Linha).ToList() };
        }

        [Rota("ComprasAPI/NotasFiscaisDeEntrada")]
        public static NotasFiscaisDeEntradaDTO NotasFiscaisDeEntrada(DateTime? dataDeEntradaInicial, DateTime? dataDeEntradaFinal, bool lancadasEmContasAPagar, bool naoLancadasEmContasAPagar)
        {
            return Lista(NotasFiscaisDeCompra.Where(n =>
            {
                if (dataDeEntradaInicial != null && n.DataDeEntrada.Date < dataDeEntradaInicial.Value.Date) return false;
                if (dataDeEntradaFinal != null && n.DataDeEntrada.Date > dataDeEntradaFinal.Value.Date) return false;
                var lancada = ValorIntegrado(n.Id) >= n.ValorLiquido;
                return lancadasEmContasAPagar && lancada || naoLancadasEmContasAPagar && !lancada;
            }));
        }

        [Rota("ComprasAPI/ListaNotasFiscaisDeEntradaContendo")]
        public static NotasFiscaisDeEntradaDTO ListaNotasFiscaisDeEntradaContendo(ArgumentosParaBuscaDTO argumentos)
        {
            var texto = (argumentos?.Texto ?? "").Trim();
            return Lista(NotasFiscaisDeCompra.Where(n => ValoresDoCampo(n, argumentos?.Campo?.Nome).Any(v => v != null && v.IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0)));
        }

        // The invoice values searched for each field of Constants.CamposDeBuscaDeNotasFiscaisDeFornecedores.
        private static IEnumerable<string> ValoresDoCampo(NotaFiscalDeCompraDTO nota, string campo)
        {
            var itens = (IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)nota.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>();
            switch (campo)
            {
                case "Número da nota": return new[] { nota.NumeroNotaFiscal.ToString() };
                case "Nome do fornecedor": return new[] { nota.NomeDoFornecedor, nota.NomeFantasiaDoFornecedor };
                case "CNPJ/CPF do fornecedor": return new[] { nota.CnpjCpfDoFornecedor, nota.CnpjCpfDoFornecedor.FormataCnpjCpf() };
                case "Chave de acesso": return new[] { nota.ChaveDeAcesso };
                case "Número da ordem de compra": return itens.Where(i => i.IdOrdemDeCompra != null).Select(i => i.IdOrdemDeCompra.ToString());
                // The OS number of a fleet order is the order's number (see ComprasFrotas).
                case "Número da OS": return itens.Where(i => i.IdOrdemDeCompra != null && OrdensDeCompras.Any(o => o.IdOrdem == i.IdOrdemDeCompra && IsOrdemDeFrotas(o))).Select(i => i.IdOrdemDeCompra.ToString());
                default: throw new Exception("Campo de busca desconhecido: " + campo);
            }
        }

        public static NotasFiscaisDeEntradaDTO ListaNotasFiscaisDeEntrada(FiltroDeNotasFiscaisDeEntradaDTO filtro)
        {
            var periodo = filtro.Periodo;
            return Lista(NotasFiscaisDeCompra.Where(n =>
                (periodo == null || periodo.DataInicial == DateTime.MinValue || n.DataDeEntrada.Date >= periodo.DataInicial.Date)
                && (periodo == null || periodo.DataFinal == DateTime.MinValue || n.DataDeEntrada.Date <= periodo.DataFinal.Date)
                && (!filtro.IsFiltrarEmpresas || (filtro.IdsEmpresas ?? new List<int>()).Contains(n.Empresa?.Id ?? 0))
                && (!filtro.IsFiltrarFornecedores || (filtro.IdsFornecedores ?? new List<int>()).Contains(n.IdFornecedor))
                && (filtro.IdsLocaisDeArmazenagem == null || filtro.IdsLocaisDeArmazenagem.Count == 0
                    || (n.Itens ?? new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>()).Any(i => i.IdLocalDeArmazenagem != null && filtro.IdsLocaisDeArmazenagem.Contains(i.IdLocalDeArmazenagem.Value)))));
        }

        public static List<ItemDeNotaFiscalDeFornecedorProxy> ListaItensDeNotasFiscaisDeFornecedores(DateTime dataInicial, DateTime dataFinal)
        {
            return NotasFiscaisDeCompra.Where(n => n.DataDeEntrada.Date >= dataInicial.Date && n.DataDeEntrada.Date <= dataFinal.Date)
                .OrderBy(n => n.DataDeEntrada).ThenBy(n => n.Id)
                .SelectMany(n => ((IEnumerable<NotaFiscalDeCompraDTO.ItemDTO>)n.Itens ?? Enumerable.Empty<NotaFiscalDeCompraDTO.ItemDTO>()).Select(i =>
                {
                    var partida = i.ClassificacaoContabil?.Itens?.FirstOrDefault();
                    return new ItemDeNotaFiscalDeFornecedorProxy
                    {
                        IdNota = n.Id,
                        IdItem = i.Id,
                        IdEmpresa = n.Empresa?.Id ?? 0,
                        IdFornecedor = n.IdFornecedor,
                        SiglaDoEstadoDeOrigem = n.SiglaDoEstadoDeOrigem,
                        DataDeEmissao = n.DataDeEmissao,
                        DataDeEntrada = n.DataDeEntrada,
                        NumeroNotaFiscal = n.NumeroNotaFiscal,
                        IdItemDeEstoque = i.IdItem,
                        IdUnidadeDeMedida = i.IdUnidade,
                        IdLocalDeArmazenagem = i.IdLocalDeArmazenagem,
                        IdUnidadeDeNegocio = n.IdUnidadeDeNegocio,
                        IdItemDeImobilizado = i.ItemDeImobilizado?.Id,
                        IdContaDebito = partida?.IdContaContabil,
                        IdCentroDeCusto = partida?.IdCentroDeCustos,
                        IdOrdemDeCompra = i.IdOrdemDeCompra,
                        Destino = i.Destino,
                        Especificacoes = i.Especificacoes,
                        Quantidade = i.Quantidade,
                        ValorUnitario = i.ValorUnitario,
                        ValorBruto = i.Valor,
                        ValorAcrescimosEDescontos = i.ValorAcrescimosEDescontos,
                        ValorRateioFrete = i.ValorRateioFrete,
                        ValorFinalLiquido = i.ValorFinalLiquido
                    };
                })).ToList();
        }

        // The fields FListaNotasDeFornecedor shows.
        public class NotaSemelhante
        {
            public int Id { get; set; }
            public int NumeroNotaFiscal { get; set; }
            public string SerieNotaFiscal { get; set; }
            public DateTime DataDeEmissao { get; set; }
            public DateTime DataDeEntrada { get; set; }
            public decimal ValorLiquido { get; set; }
        }

        // "Similar": the stored number's digits equal, contain or are contained in the typed ones.
        public static List<NotaSemelhante> ListaNotasFiscaisDeFornecedorSemelhantes(int idFornecedor, int numeroNotaFiscal)
        {
            var digitado = numeroNotaFiscal.ToString();
            return NotasFiscaisDeCompra.Where(n => n.IdFornecedor == idFornecedor && numeroNotaFiscal > 0)
                .Where(n => n.NumeroNotaFiscal.ToString().Contains(digitado) || digitado.Contains(n.NumeroNotaFiscal.ToString()))
                .OrderBy(n => n.DataDeEmissao)
                .Select(n => new NotaSemelhante { Id = n.Id, NumeroNotaFiscal = n.NumeroNotaFiscal, SerieNotaFiscal = n.SerieNotaFiscal, DataDeEmissao = n.DataDeEmissao, DataDeEntrada = n.DataDeEntrada, ValorLiquido = n.ValorLiquido })
                .ToList();
        }

        public static ConhecimentoDeTransporteDTO ConsultaConhecimentoDeTransporteDaOrigem(string origem, int idOrigem)
        {
            return ConhecimentosDeTransporte.FirstOrDefault(c => c.Origem == origem && c.IdOrigem == idOrigem);
        }

        [Rota("ComprasAPI/NotasFiscaisDeEntrada/ParametrosParaArquivamento")]
        public static List<ParametroDeSistemaDTO> ParametrosParaArquivamento()
        {
            var parametros = Banco.Conjunto<ParametroDeSistema>("ParametrosDeSistema");
            return new[] { "ID_PASTA_ANEXOS", "ID_TIPO_DE_DOCUMENTO_NOTA_XML" }
                .Select(nome => (ParametroDeSistemaDTO)(parametros.FirstOrDefault(p => p.Nome == nome) ?? throw new Exception($"Parâmetro {nome} não encontrado!")))
                .ToList();
        }

        // Coupons (purchase invoices of a coupon model) of the supplier not covered by any invoice other than idNota.
        [Rota("ComprasAPI/NotasFiscaisDeEntrada/CuponsFiscaisNaoAcobertados")]
        public static NotasFiscaisDeEntradaDTO CuponsFiscaisNaoAcobertados(int idEmpresa, int idFornecedor, DateTime dataDeEntrada, int idNota)
        {
            var acobertados = NotasFiscaisDeCompra.Where(n => n.Id != idNota)
                .SelectMany(n => n.CuponsFiscaisAcobertados ?? new List<NotaFiscalDeCompraDTO.CupomFiscalAcobertadoDTO>())
                .Select(c => c.Id).ToList();
            return Lista(NotasFiscaisDeCompra.Where(n => n.IdFornecedor == idFornecedor
                && (idEmpresa == 0 || n.Empresa?.Id == idEmpresa)
                && ModelosDeCupons.Contains(n.CodigoDocumentoFiscalIcms)
                && n.DataDeEmissao.Date <= dataDeEntrada.Date
                && n.Id != idNota
                && !acobertados.Contains(n.Id)));
        }

        // --- integrations with payables and accounting ---

        public static List<IntegracaoDeNotaFiscalDeFornecedorDTO> ListaIntegracoesDeNotaFiscalDeFornecedor(int idNotaFiscal)
        {
            return Integracoes.Where(i => i.IdNotaFiscal == idNotaFiscal).OrderBy(i => i.Id).Select(i =>
            {
                var linha = new IntegracaoDeNotaFiscalDeFornecedorDTO { Id = i.Id, TipoDeIntegracao = i.TipoDeIntegracao, Data = i.Data, IdObjeto = i.IdObjeto, Valor = i.Valor, ValorDoObjeto = i.ValorDoObjeto };
                if (i.TipoDeIntegracao == TipoContaAPagar)
                {
                    var conta = Banco.Conjunto<ContaAPagar>("ContasAPagar").FirstOrDefault(c => c.Id == i.IdObjeto);
                    if (conta != null)
                    {
                        linha.DataVencimento = conta.DataVencimento;
                        linha.ValorDoObjeto = conta.ValorPrincipal;
                        linha.ValorPago = conta.ValorPago;
                    }
                }
                else
                {
                    var lancamento = Lancamentos.FirstOrDefault(l => l.Id == i.IdObjeto);
                    if (lancamento != null) linha.ValorDoObjeto = lancamento.Valor ?? 0;
                }
                return linha;
            }).ToList();
        }

        public static int SalvaIntegracaoDeNotaFiscalDeFornecedor(IntegracaoDeNotaFiscalDeFornecedor integracao)
        {
            if (NotaArmazenada(integracao.IdNotaFiscal) == null) throw new Exception("Nota fiscal não encontrada!");
            var registro = new IntegracaoDeNotaFiscal
            {
                Id = Banco.NovoId(Integracoes, i => i.Id),
                IdNotaFiscal = integracao.IdNotaFiscal,
                Data = integracao.Data,
                TipoDeIntegracao = integracao.TipoDeIntegracao,
                IdObjeto = integracao.IdObjeto,
                ValorDoObjeto = integracao.ValorDoObjeto,
                Valor = integracao.Valor
            };
            Integracoes.Add(registro);
            Transacoes.Registra(TabelaDeNotas, registro.IdNotaFiscal, "Alteração", $"Integração {registro.TipoDeIntegracao} {registro.IdObjeto} ({registro.Valor:#,##0.00})");
            return registro.Id;
        }

        [Rota("ComprasAPI/NotasFiscaisDeEntrada/ExcluiIntegracao")]
        public static void ExcluiIntegracao(ExclusaoDTO exclusao)
        {
            foreach (var id in exclusao.Ids ?? new List<int>())
            {
                var integracao = Integracoes.FirstOrDefault(i => i.Id == id) ?? throw new Exception($"Integração {id} não encontrada!");
                if (integracao.TipoDeIntegracao == TipoContaAPagar)
                {
                    var contas = Banco.Conjunto<ContaAPagar>("ContasAPagar");
                    if (contas.Any(c => c.Id == integracao.IdObjeto && c.ValorPago > 0))
                        throw new Exception("Conta a pagar com pagamento registrado não pode ser excluída!");
                    contas.RemoveAll(c => c.Id == integracao.IdObjeto);
                    // The payable's other links (other invoices launched together) go with it.
                    foreach (var outra in Integracoes.Where(i => i.TipoDeIntegracao == TipoContaAPagar && i.IdObjeto == integracao.IdObjeto && i.Id != id).ToList())
                        Integracoes.Remove(outra);
                }
                Integracoes.Remove(integracao);
                Banco.Conjunto<ExclusaoRegistrada>("Exclusoes").Add(new ExclusaoRegistrada { Data = DateTime.Now, Tabela = "INTEGRACOES DE NOTAS FISCAIS", IdRegistro = id, Justificativa = exclusao.Justificativa?.Texto });
                Transacoes.Registra(TabelaDeNotas, integracao.IdNotaFiscal, "Alteração", $"Integração {integracao.TipoDeIntegracao} {integracao.IdObjeto} excluída" + (exclusao.Justificativa?.Texto == null ? "" : ": " + exclusao.Justificativa.Texto));
            }
        }

        // Links invoices of the payable's supplier to an existing payable, each with its balance up to what the payable still has unlinked.
        public static void VinculaNotasFiscaisDeCompraAContaAPagar(int idContaAPagar, int[] idsDasNotas)
        {
            var conta = Banco.Conjunto<ContaAPagar>("ContasAPagar").FirstOrDefault(c => c.Id == idContaAPagar && !c.IsPrevisao) ?? throw new Exception("Conta a pagar não encontrada!");
            var livre = conta.ValorPrincipal - Integracoes.Where(i => i.TipoDeIntegracao == TipoContaAPagar && i.IdObjeto == conta.Id).Sum(i => i.Valor);
            foreach (var nota in idsDasNotas.Select(id => NotaArmazenada(id) ?? throw new Exception("Nota fiscal não encontrada!")))
            {
                if (nota.IdFornecedor != conta.IdFornecedor || nota.Empresa?.Id != conta.IdEmpresa) throw new Exception($"A nota {nota.NumeroNotaFiscal} é de outro fornecedor ou empresa!");
                var saldo = nota.ValorLiquido - ValorIntegrado(nota.Id);
                if (saldo <= 0) throw new Exception($"Nota {nota.NumeroNotaFiscal} já lançada em contas a pagar!");
                if (livre <= 0) throw new Exception("O valor da conta a pagar já está totalmente vinculado!");
                var valor = Math.Min(saldo, livre);
                livre -= valor;
                SalvaIntegracaoDeNotaFiscalDeFornecedor(new IntegracaoDeNotaFiscalDeFornecedor
                {
                    Data = DateTime.Today, IdNotaFiscal = nota.Id, TipoDeIntegracao = TipoContaAPagar, IdObjeto = conta.Id, ValorDoObjeto = conta.ValorPrincipal, Valor = valor
                });
            }
        }

        public static void DispensaLancamentoDeNotasFiscaisDeCompraEmContasAPagar(int[] idsDasNotas)
        {
            foreach (var nota in idsDasNotas.Select(NotaArmazenada).Where(n => n != null))
            {
                var saldo = nota.ValorLiquido - ValorIntegrado(nota.Id);
                if (saldo <= 0) continue;
                var lancamento = ContabilidadeGerencialAPI.ConsultaLancamentoContabilPorOrigem("NotaFiscalDeFornecedor", nota.Id);
                SalvaIntegracaoDeNotaFiscalDeFornecedor(new IntegracaoDeNotaFiscalDeFornecedor
                {
                    Data = DateTime.Today, IdNotaFiscal = nota.Id, TipoDeIntegracao = TipoLancamentoContabil, IdObjeto = lancamento?.Id ?? 0, Valor = saldo, ValorDoObjeto = saldo
                });
            }
        }

        public static List<NotaFiscalDeCompraDTO> LancaNotasFiscaisDeComprasEmContasAPagar(List<NotaFiscalDeCompraDTO> notas, LancamentoDeContasAPagarDTO lancamento)
        {
            var armazenadas = notas.Select(n => NotaArmazenada(n.Id) ?? throw new Exception("Nota fiscal não encontrada!")).ToList();
            var saldos = armazenadas.Select(n => n.ValorLiquido - ValorIntegrado(n.Id)).ToList();
            if (saldos.Any(s => s <= 0)) throw new Exception("Nota(s) já lançada(s) em contas a pagar!");
            var parcelas = lancamento.Parcelas ?? new List<LancamentoDeContasAPagarDTO.ParcelaDTO>();
            if (parcelas.Count == 0) throw new Exception("Informe as parcelas!");
            var contas = Banco.Conjunto<ContaAPagar>("ContasAPagar");
            var idEmpresa = notas[0].Empresa?.Id ?? armazenadas[0].Empresa?.Id ?? 0;
            var totalPrincipal = parcelas.Sum(p => p.ValorPrincipal);
            var idsDasContas = new List<int>();
            foreach (var parcela in parcelas)
            {
                var conta = new ContaAPagar
                {
                    Id = Banco.NovoId(contas, c => c.Id),
                    IdEmpresa = idEmpresa,
                    IdFornecedor = lancamento.IdFornecedor,
                    DataEmissao = lancamento.DataEmissao,
                    NumeroDocumento = parcelas.Count > 1 ? $"{lancamento.NumeroDocumento}/{parcela.Numero}" : lancamento.NumeroDocumento,
                    DataVencimento = parcela.DataVencimento,
                    ValorPrincipal = parcela.ValorPrincipal,
                    ValorDosJurosProvisionados = parcela.ValorDosJurosProvisionados,
                    Valor = parcela.Valor,
                    CodigoDeBarras = parcela.CodigoDeBarras,
                    IdMoeda = lancamento.IdMoeda,
                    IdUnidadeDeNegocio = lancamento.IdUnidadeDeNegocio,
                    Tag1 = lancamento.Tag1,
                    Tag2 = lancamento.Tag2,
                    Observacoes = lancamento.Observacoes,
                    FormaDeCobranca = lancamento.FormaDeCobranca,
                    ValorPago = 0
                };
                contas.Add(conta);
                idsDasContas.Add(conta.Id);
                FinanceiroAPI.BaixaPrevisao(parcela);
                if (parcela.ValorDosJurosProvisionados > 0)
                    Lancamentos.Add(new LancamentoContabil
                    {
                        Id = Banco.NovoId(Lancamentos, l => l.Id), Origem = "ProvisaoDeJurosDeContaAPagar", IdOrigem = conta.Id, Data = lancamento.DataEmissao, Valor = parcela.ValorDosJurosProvisionados,
                        Partidas = new List<LancamentoContabil.Partida>
                        {
                            new LancamentoContabil.Partida { IdContaContabil = lancamento.IdContaDeDebitoDaProvisaoDeJuros, Valor = parcela.ValorDosJurosProvisionados, DebitoCredito = "D" },
                            new LancamentoContabil.Partida { IdContaContabil = lancamento.IdContaDeCreditoDaProvisaoDeJuros, Valor = parcela.ValorDosJurosProvisionados, DebitoCredito = "C" }
                        }
                    });
            }
            // Each invoice's balance is spread over the instalments by their principal; the last one takes the rounding rest.
            for (var n = 0; n < armazenadas.Count; n++)
            {
                var restante = saldos[n];
                for (var p = 0; p < parcelas.Count; p++)
                {
                    var valor = p == parcelas.Count - 1 ? restante : Math.Round(saldos[n] * (totalPrincipal == 0 ? 1m / parcelas.Count : parcelas[p].ValorPrincipal / totalPrincipal), 2, MidpointRounding.AwayFromZero);
                    restante -= valor;
                    SalvaIntegracaoDeNotaFiscalDeFornecedor(new IntegracaoDeNotaFiscalDeFornecedor
                    {
                        Data = DateTime.Today, IdNotaFiscal = armazenadas[n].Id, TipoDeIntegracao = TipoContaAPagar, IdObjeto = idsDasContas[p], ValorDoObjeto = parcelas[p].ValorPrincipal, Valor = valor
                    });
                }
            }
            return armazenadas.Select(NotaCompleta).ToList();
        }

        // --- delete ---

        public static void ExcluiNotaFiscalDeCompra(NotaFiscalDeCompraDTO nota, bool canceladaPeloFornecedor)
        {
            var armazenada = NotaArmazenada(nota.Id) ?? throw new Exception("Nota fiscal não encontrada!");
            VerificaTimeStamp(armazenada.TimeStamp, nota.TimeStamp);
            if (Integracoes.Any(i => i.IdNotaFiscal == nota.Id)) throw new Exception("Nota já lançada em contas a pagar!");
            var frete = FreteDaNota(nota.Id);
            if (frete?.IdAutorizacaoDePagamento != null) throw new Exception("Operação não permitida para nota contendo frete com pagamento já autorizado!");
            NotasFiscaisDeCompra.Remove(armazenada);
            if (frete != null)
            {
                ConhecimentosDeTransporte.Remove(frete);
                Lancamentos.RemoveAll(l => l.Origem == "FreteDeCompra" && l.IdOrigem == frete.Id);
                Transacoes.Registra("CONHECIMENTOS DE TRANSPORTE", frete.Id, "Exclusão", $"Excluído com a nota fiscal {armazenada.NumeroNotaFiscal}");
            }
            Lancamentos.RemoveAll(l => (l.Origem == "NotaFiscalDeFornecedor" || l.Origem == "NotaFiscalDeFornecedorDevolucaoDeVenda") && l.IdOrigem == nota.Id);
            PecuariaAPI.DesvinculaMovimentosDaNota(nota.Id);
            Banco.Conjunto<ExclusaoRegistrada>("Exclusoes").Add(new ExclusaoRegistrada { Data = DateTime.Now, Tabela = TabelaDeNotas, IdRegistro = nota.Id, CanceladaPeloFornecedor = canceladaPeloFornecedor });
            Transacoes.Registra(TabelaDeNotas, nota.Id, "Exclusão", $"Nota fiscal {armazenada.NumeroNotaFiscal}/{armazenada.SerieNotaFiscal} excluída" + (canceladaPeloFornecedor ? " (cancelada pelo fornecedor)" : ""));
        }

        private static void VerificaTimeStamp(byte[] armazenado, byte[] recebido)
        {
            if (!(armazenado ?? new byte[0]).SequenceEqual(recebido ?? new byte[0]))
                throw new Exception("Registro alterado por outro usuário!");
        }
    }
}
