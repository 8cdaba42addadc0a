// Part of the stand-in for the ERP server: the shared documents (files linked to a record of any module), their folders,
// and the saving of system parameters (the set ParametroDeSistemaCache reads).
using System;
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using DataTransfer.Proxy;

namespace Servidor
{
    public class Arquivo : ArquivoDTO
    {
        public int Id { get; set; }
    }

    // The reply of AdministracaoAPI/DocumentosVinculados: each document without its bytes.
    public class DocumentosVinculados
    {
        public List<Arquivo> Itens { get; set; } = new List<Arquivo>();
    }

    public static partial class AdministracaoAPI
    {
        private static List<Arquivo> Arquivos => Banco.Conjunto<Arquivo>("Arquivos");

        [Rota("AdministracaoAPI/SalvaArquivo")]
        public static IdentificadorDTO SalvaArquivo(Arquivo arquivo)
        {
            if (string.IsNullOrWhiteSpace(arquivo.Nome))
                throw new Exception("Informe o nome do arquivo!");
            if (arquivo.Dados == null)
                throw new Exception("Arquivo sem conteúdo!");
            var registro = Banco.Copia<Arquivo>(arquivo);
            registro.Id = Banco.NovoId(Arquivos, a => a.Id);
            if (registro.ArquivadoEm == default(DateTime)) registro.ArquivadoEm = DateTime.Now;
            Arquivos.Add(registro);
            return new IdentificadorDTO { Id = registro.Id, TimeStamp = Banco.NovoTimeStamp() };
        }

        [Rota("AdministracaoAPI/DocumentosVinculados")]
        public static DocumentosVinculados ListaDocumentosVinculados(string origem, int idOrigem)
        {
            return new DocumentosVinculados
            {
                Itens = Arquivos.Where(a => a.Origem == origem && a.IdOrigem == idOrigem).OrderBy(a => a.ArquivadoEm)
                    .Select(Banco.Copia<Arquivo>).Select(a => { a.Dados = null; return a; }).ToList()
            };
        }

        [Rota("AdministracaoAPI/Arquivos/Consulta")]
        public static Arquivo ConsultaArquivo(int idArquivo) => Arquivos.FirstOrDefault(a => a.Id == idArquivo);

        [Rota("AdministracaoAPI/Arquivos/ListaXmlsDeNotasFiscaisDeEntrada")]
        public static List<Arquivo> ListaXmlsDeNotasFiscaisDeEntrada(List<int> idsDasNotas)
        {
            return Arquivos.Where(a => a.Origem == "Nota Fiscal de Fornecedor" && idsDasNotas.Contains(a.IdOrigem)
                && string.Equals(a.Extensao, ".xml", StringComparison.OrdinalIgnoreCase)).ToList();
        }

        [Rota("AdministracaoAPI/Pastas")]
        public static List<PastaProxy> ListaPastas() => Banco.Conjunto<PastaProxy>("Pastas").OrderBy(p => p.Nome).ToList();

        // Updates the value by the parameter's name; a stale TimeStamp (saved meanwhile by someone else) is refused.
        [Rota("AdministracaoAPI/ParametrosDeSistema/Salva")]
        public static IdentificadorDTO SalvaParametroDeSistema(ParametroDeSistema parametro)
        {
            var registro = Banco.Conjunto<ParametroDeSistema>("ParametrosDeSistema").FirstOrDefault(p => p.Nome == parametro.Nome)
                ?? throw new Exception($"Parâmetro de sistema {parametro.Nome} não encontrado!");
            if (!(registro.TimeStamp ?? new byte[0]).SequenceEqual(parametro.TimeStamp ?? new byte[0]))
                throw new Exception($"O parâmetro {parametro.Nome} foi alterado por outro usuário. Atualize os dados e tente novamente.");
            registro.Valor = parametro.Valor;
            registro.TimeStamp = Banco.NovoTimeStamp();
            return new IdentificadorDTO { TimeStamp = registro.TimeStamp };
        }
    }
}
