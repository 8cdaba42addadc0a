/*
 * Carries a list of incoming invoices for a listing, each with its company, supplier, state
 * registration, business unit, client and storage locations. After the list is filled, Denormaliza
 * must be called so that notes referring to the same company, supplier, registration or business
 * unit share a single object for it, and so that every note's lists are non-null. The private
 * helper unico keeps a dictionary keyed by Id for each kind of shared object; the first object
 * seen for an Id is kept and returned for every later note with that Id.
 */
using System;
using System.Collections.Generic;

namespace DataTransfer.DTO
{
    public class NotasFiscaisDeEntradaDTO
    {
        public List<NotasFiscaisDeEntradaDTO.Nota> Notas { get; set; }
        /// <summary>
        /// Replaces a null Notas with an empty list, then goes through the notes in order. Every
        /// entry in Notas must be non-null, because each nota is dereferenced. Cliente and the
        /// entries of LocaisDeArmazenagem are not merged, so equal clients or locations stay
        /// separate objects.
        /// </summary>
        public void Denormaliza()
        {
            if (Notas == null) Notas = new List<Nota>();
            var empresas = new Dictionary<int, Empresa>();
            var fornecedores = new Dictionary<int, Fornecedor>();
            var inscricoes = new Dictionary<int, InscricaoEstadual>();
            var unidades = new Dictionary<int, UnidadeDeNegocio>();
            foreach (var nota in Notas)
            {
                // For example, if notes A and B hold separate Empresa objects that both have Id 3,
                // B.Empresa becomes A's object after this call. A later change to its Nome then
                // shows on both notes, and any different values B's copy held are dropped.
                nota.Empresa = unico(empresas, nota.Empresa, nota.Empresa?.Id);
                nota.Fornecedor = unico(fornecedores, nota.Fornecedor, nota.Fornecedor?.Id);
                nota.InscricaoEstadual = unico(inscricoes, nota.InscricaoEstadual, nota.InscricaoEstadual?.Id);
                nota.UnidadeDeNegocio = unico(unidades, nota.UnidadeDeNegocio, nota.UnidadeDeNegocio?.Id);
                // A null list is replaced with an empty one, so readers can enumerate these lists
                // without checking for null.
                if (nota.LocaisDeArmazenagem == null) nota.LocaisDeArmazenagem = new List<LocalDeArmazenagem>();
                if (nota.NumerosDasOrdensDeCompra == null) nota.NumerosDasOrdensDeCompra = new List<int>();
                if (nota.NumerosDosPedidos == null) nota.NumerosDosPedidos = new List<string>();
            }
        }
        /// <summary>
        /// Returns null for a null objeto. Otherwise returns the object already stored for that id,
        /// or stores objeto and returns it. Callers pass objeto?.Id, so id has a value whenever
        /// objeto is non-null.
        /// </summary>
        private static T unico<T>(Dictionary<int, T> vistos, T objeto, int? id) where T : class
        {
            if (objeto == null) return null;
            if (vistos.TryGetValue(id.Value, out var visto)) return visto;
            vistos[id.Value] = objeto;
            return objeto;
        }
        public class Cliente
        {
            public string Nome { get; set; }
        }
        public class Empresa
        {
            public int Id { get; set; }
            public string Nome { get; set; }
        }
        public class Fornecedor
        {
            public int Id { get; set; }
            public string Nome { get; set; }
            public string NomeFantasia { get; set; }
            public string Cnpj { get; set; }
            public string Cpf { get; set; }
            /// <summary>
            /// Used as stored.
            /// </summary>
            public string NumeraDaInscricaoEstadual { get; set; }
        }
        public class InscricaoEstadual
        {
            public int Id { get; set; }
            public string Numero { get; set; }
        }
        public class LocalDeArmazenagem
        {
            public int Id { get; set; }
            public string Nome { get; set; }
        }
        public class Nota
        {
            public int Id { get; set; }
            public DateTime DataDeEmissao { get; set; }
            public DateTime DataDeEntrada { get; set; }
            public DateTime? DataDeVencimento { get; set; }
            public int NumeroNotaFiscal { get; set; }
            public string SerieNotaFiscal { get; set; }
            public string ChaveDeAcesso { get; set; }
            public string CodigoDocumentoFiscalIcms { get; set; }
            public int? ModalidadeFrete { get; set; }
            public int IdTipoDeEntrada { get; set; }
            public string Tag1 { get; set; }
            public decimal ValorBruto { get; set; }
            public decimal ValorLiquido { get; set; }
            public decimal ValorContasAPagar { get; set; }
            public decimal? ValorTotalLiquidoFrete { get; set; }
            public int? IdConhecimentoDeTransporte { get; set; }
            public int? SituacaoDeCompraSemOrdem { get; set; }
            public List<int> NumerosDasOrdensDeCompra { get; set; }
            public List<string> NumerosDosPedidos { get; set; }
            public NotasFiscaisDeEntradaDTO.Empresa Empresa { get; set; }
            public NotasFiscaisDeEntradaDTO.Fornecedor Fornecedor { get; set; }
            public NotasFiscaisDeEntradaDTO.InscricaoEstadual InscricaoEstadual { get; set; }
            public NotasFiscaisDeEntradaDTO.UnidadeDeNegocio UnidadeDeNegocio { get; set; }
            public NotasFiscaisDeEntradaDTO.Cliente Cliente { get; set; }
            public List<NotasFiscaisDeEntradaDTO.LocalDeArmazenagem> LocaisDeArmazenagem { get; set; }
        }
        public class UnidadeDeNegocio
        {
            public int Id { get; set; }
            public string Nome { get; set; }
        }
    }
}
