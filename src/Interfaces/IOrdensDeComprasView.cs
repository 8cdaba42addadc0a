/*
 * Extends IView with fifteen members around OrdemDeCompraDTO. It is the only interface here that
 * imports Domain.entity, for the ContaAPagar type taken by two void edit calls.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using Domain.entity;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IOrdensDeComprasView : IView
  {
    bool EditaOrdem(OrdemDeCompraDTO ordem, bool isModoConsulta);
    void EditaModeloDeEmailParaFornecedor(PreferenciasOrdensDeCompraDTO preferencias);
    void EditaContaAPagar(ContaAPagar contaAPagar);
    /// <summary>
    /// Takes the ContaAPagar together with its ParcelaDTO list.
    /// </summary>
    void EditaContaAPagarParcelada(ContaAPagar contaAPagar, List<ParcelaDTO> parcelas);
    void EditaEmail(string filename, OrdemDeCompraDTO ordemDeCompra);
    void ConsultaEntregas(OrdemDeCompraDTO ordemDeCompra);
    void ConsultaMedicoes(OrdemDeCompraDTO ordemDeCompra);
    void ConsultaHistorico(OrdemDeCompraDTO ordemDeCompra);
    void ConsultaContasAPagar(int idOrdemDeCompra);
    bool EditaFixacaoDeCambio(FixacaoDeCambioDTO fixacao);
    /// <summary>
    /// Passes the ContaDeEmailDTO list and ModeloDeEmailDTO together with a list of
    /// Constants.Constants.Variavel values.
    /// </summary>
    bool EditaModeloDeSolicitacaoDeAprovacao(List<ContaDeEmailDTO> contas, ModeloDeEmailDTO modelo, List<Constants.Constants.Variavel> variaveis);
    bool IncluiAnotacao(AnotacaoDTO anotacao);
    /// <summary>
    /// Unlike the same-named member in the other view interfaces, this one also takes a
    /// destinatarioDefault string.
    /// </summary>
    bool ConsultaAnotacoes(List<AnotacaoDTO> anotacoes, string destinatarioDefault);
    bool EditaMedicao(MedicaoDeServicoDTO medicao);
    OrdemDeCompraDTO.Item SelecionaServicoParaMedicao(OrdemDeCompraDTO ordemDeCompra);
  }
}
