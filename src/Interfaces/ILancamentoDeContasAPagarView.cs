/*
 * Extends IView with two members: one returns a PrevisaoDeContaAPagarProxy given a list of them,
 * and the other takes no input and returns a string.
 */
using System.Collections.Generic;
using DataTransfer.Proxy;
using GRBase.generico;

namespace ValnoVia.Interfaces
{
  public interface ILancamentoDeContasAPagarView : IView
  {
    PrevisaoDeContaAPagarProxy SelecionaPrevisao(List<PrevisaoDeContaAPagarProxy> previsoes);
    string EditaCodigoDeBarras(); 
  }
}
