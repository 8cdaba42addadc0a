// Stand-in for the NF-e connector: its calls to the SEFAZ web services are answered by the replacement Sefaz (this
// folder) over the in-memory store, and its DANFE is a plain PDF of the invoice's key fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DataTransfer.DTO;
using Infra.NFe.Conector;
using Infra.TypeExtension;
using Servidor;

namespace GRNFe.Conector
{
    public class NFeConector
    {
        private EmpresaDTO empresa;

        public NFeConector() { }

        public void InicializaComponente(EmpresaDTO empresa)
        {
            this.empresa = empresa;
        }

        public ResumosNFeDTO ConsultaDistribuicaoDFes(string cnpj, int codigoUfIbge, long ultimoNsu)
        {
            var retorno = recebe(Banco.Chama<RetDistDFeInt>(() => Sefaz.DistribuicaoPorUltimoNsu(cnpj, ultimoNsu)));
            if (retorno.IsRejeicao) throw new Exception(string.Format("{0} - {1}", retorno.CStat, retorno.XMotivo));
            var builder = new ResumoNFeBuilder();
            return new ResumosNFeDTO { Resumos = retorno.Lote.DocsZip.Select(d => resumo(builder, d, cnpj)).Where(r => r != null).ToList() };
        }

        public RetDistDFeInt ConsultaDistribuicaoNFePelaChave(string codigoUfIbge, string cnpj, string chaveDeAcesso)
        {
            return recebe(Banco.Chama<RetDistDFeInt>(() => Sefaz.DistribuicaoPelaChave(cnpj, chaveDeAcesso)));
        }

        public RetDistDFeInt ConsultaDistribuicaoNFePeloNsu(string codigoUfIbge, string cnpj, string nsu)
        {
            return recebe(Banco.Chama<RetDistDFeInt>(() => Sefaz.DistribuicaoPorNsu(cnpj, nsu.ToLong())));
        }

        public RetEnvEvento TransmiteManifestacaoDoDestinatario(int codigoManifestacao, string cnpj, string justificativa, string chaveDeAcesso)
        {
            return Banco.Chama<RetEnvEvento>(() => Sefaz.RegistraManifestacao(codigoManifestacao, cnpj, justificativa, chaveDeAcesso));
        }

        public string GeraDanfeEmPdf(string xml)
        {
            return Danfe.Gera(new List<string> { xml });
        }

        public string GeraDanfeEmPdfEmLote(List<string> xmls)
        {
            return Danfe.Gera(xmls);
        }

        // The same schema dispatch as the recovery of documents by NSU.
        private static ResumoNFeDTO resumo(ResumoNFeBuilder builder, DocZip documento, string cnpj)
        {
            if (documento.Schema.Contains("resNFe")) return builder.CriaResumoUsandoSchemaResNFe(documento.Documento, cnpj, documento.Nsu);
            if (documento.Schema.Contains("procNFe")) return builder.CriaResumoUsandoSchemaProcNFe(documento.Documento, cnpj, documento.Nsu);
            if (documento.Schema.Contains("procEventoNFe")) return builder.CriaResumoUsandoSchemaProcEventoNFe(documento.Documento, cnpj, documento.Nsu);
            if (documento.Schema.Contains("resEvento")) return builder.CriaResumoUsandoSchemaResEvento(documento.Documento, cnpj, documento.Nsu);
            return null;
        }

        // The documents arrive gzip-compressed in base64: they are handed on as XML text.
        private static RetDistDFeInt recebe(RetDistDFeInt retorno)
        {
            foreach (var documento in retorno.Lote.DocsZip)
                using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(documento.Documento)), CompressionMode.Decompress))
                using (var leitor = new StreamReader(gzip, Encoding.UTF8))
                    documento.Documento = leitor.ReadToEnd();
            return retorno;
        }
    }
}
