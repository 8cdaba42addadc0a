/*
 * Extends IView with nine members: selections from candidate lists, edits that return a bool, and
 * one void call, EnviaOrdemPorEmail.
 */
using System.Collections.Generic;
using DataTransfer.DTO;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
	public interface IOrdemDeCompraView : IView
  {
    ItemDeEstoqueDTO SelecionaItemDeEstoque(List<GrupoDeEstoqueDTO> grupos, List<ItemDeEstoqueDTO> itens);
    void EnviaOrdemPorEmail(string nomeDoArquivoPdf, OrdemDeCompraDTO ordem);
    CulturaDTO SelecionaCultura(List<CulturaDTO> culturas);
    /// <summary>
    /// Returns a List rather than a single ContaCorrenteDTO.
    /// </summary>
    List<ClienteFornecedorDTO.ContaCorrenteDTO> SelecionaContasCorrentesDoFornecedor(string nomeDoFornecedor, List<ClienteFornecedorDTO.ContaCorrenteDTO> contasCorrentes);
    EmpresaDTO.Endereco SelecionaEnderecoDeEmpresa(List<EmpresaDTO.Endereco> enderecos);
    /// <summary>
    /// Takes only idEmpresa. Unlike the other Seleciona members here, it is given no candidate
    /// list.
    /// </summary>
    List<RequisicaoDeCompraDTO.Item> SelecionaItensDeRequisicaoDeCompra(int idEmpresa);
    bool EditaConversaoDeMoeda(DocumentoEmMoedaEstrangeiraDTO documento, string simboloDaMoeda, bool isModoConsulta);
    bool EditaItem(OrdemDeCompraDTO ordem, OrdemDeCompraDTO.Item item, bool isModoConsulta);
    /// <summary>
    /// Accepts any IEnumerable&lt;EmpenhoDTO&gt;, not only a List.
    /// </summary>
    EmpenhoDTO SelecionaEmpenho(IEnumerable<EmpenhoDTO> empenhos);
  }
}
