// Part of the stand-in for the ERP server: client of the payment-term bands and currency rates, answered in process by Servidor.FinanceiroAPI.
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class Financeiro3
    {
        public static List<FaixaDePrazoDePagamentoDTO> ListaFaixasDePrazosDePagamento(string sessionId) => Banco.Chama<List<FaixaDePrazoDePagamentoDTO>>(() => FinanceiroAPI.ListaFaixasDePrazosDePagamento());

        public static ValorDeMoedaDTO ConsultaValorDeMoeda(string sessionId, int idMoeda, DateTime data) => Banco.Chama<ValorDeMoedaDTO>(() => FinanceiroAPI.ConsultaValorDeMoeda(idMoeda, data));
    }
}
