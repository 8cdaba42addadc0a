// Part of the stand-in for the ERP server: the NF-e distribution summaries (DF-e), kept per company CNPJ with the
// NSUs received, the recipient's manifestations, the uploaded XMLs and the scheduler's download clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DataTransfer.DTO;
using Infra.NFe.Conector;
using Infra.TypeExtension;

namespace Servidor
{
    public static partial class ComprasAPI
    {
        public class NsusDeDFes { public string Cnpj; public string UltimoNsu; public List<long> Nsus = new List<long>(); }
        public class AutorizacaoDeDownloadDeDFes { public DateTime Data; }

        private static List<ResumoNFeDTO> ResumosNFe => Banco.Conjunto<ResumoNFeDTO>("ResumosNFe");
        private static List<NsusDeDFes> NsusDFes => Banco.Conjunto<NsusDeDFes>("NsusDFes");
        private static List<AutorizacaoDeDownloadDeDFes> AutorizacoesDeDownloadDeDFes => Banco.Conjunto<AutorizacaoDeDownloadDeDFes>("AutorizacoesDeDownloadDeDFes");

        // One download per hour for all the program's instances, as SEFAZ allows.
        [Rota("ComprasAPI/DFes/AutorizaDownload")]
        public static bool AutorizaDownload()
        {
            if (AutorizacoesDeDownloadDeDFes.Any(a => DateTime.Now - a.Data < TimeSpan.FromMinutes(60))) return false;
            AutorizacoesDeDownloadDeDFes.Clear();
            AutorizacoesDeDownloadDeDFes.Add(new AutorizacaoDeDownloadDeDFes { Data = DateTime.Now });
            return true;
        }

        [Rota("ComprasAPI/DFes/ConsultaUltimoNsu")]
        public static string ConsultaUltimoNsu(string cnpjCpf)
        {
            return NsusDFes.FirstOrDefault(n => n.Cnpj == cnpjCpf)?.UltimoNsu ?? "0";
        }

        [Rota("ComprasAPI/DFes/SalvaUltimoNsu")]
        public static void SalvaUltimoNsu(List<string> cnpjENsu)
        {
            if (cnpjENsu[1] != null) nsusDe(cnpjENsu[0]).UltimoNsu = cnpjENsu[1];
        }

        // Events update the summary of their access key; the others are kept per (company, access key). Replies with
        // {events, invoices}.
        [Rota("ComprasAPI/DFes/SalvaResumos")]
        public static List<int> SalvaResumos(ResumosNFeDTO resumos)
        {
            int eventos = 0, nfes = 0;
            foreach (var resumo in resumos.Resumos)
            {
                var cnpj = resumo.CnpjCpfDaConsulta ?? resumo.CnpjCpfDestinatario;
                if (resumo.Nsu != null)
                {
                    var nsus = nsusDe(cnpj);
                    var nsu = resumo.Nsu.ToLong();
                    if (!nsus.Nsus.Contains(nsu)) nsus.Nsus.Add(nsu);
                    nsus.UltimoNsu = nsus.Nsus.Max().ToString("D15");
                }
                var salvo = ResumosNFe.FirstOrDefault(r => r.CnpjCpfDaConsulta == cnpj && r.ChaveDeAcesso == resumo.ChaveDeAcesso);
                if (resumo.IsEvento)
                {
                    eventos++;
                    if (salvo == null) continue;
                    if (resumo.SituacaoNFe != 0) salvo.SituacaoNFe = resumo.SituacaoNFe;
                    if (resumo.CodigoManifestacao != 0) salvo.CodigoManifestacao = resumo.CodigoManifestacao;
                    continue;
                }
                nfes++;
                resumo.CnpjCpfDaConsulta = cnpj;
                resumo.DataDeEntrada = null;
                if (salvo == null)
                {
                    resumo.Id = Banco.NovoId(ResumosNFe, r => r.Id);
                    ResumosNFe.Add(resumo);
                    continue;
                }
                resumo.Id = salvo.Id;
                resumo.CodigoManifestacao = salvo.CodigoManifestacao;
                resumo.SituacaoNFe = Math.Max(resumo.SituacaoNFe, salvo.SituacaoNFe);
                resumo.ArquivoXml = resumo.ArquivoXml ?? salvo.ArquivoXml;
                resumo.NumeroNotaFiscal = resumo.NumeroNotaFiscal ?? salvo.NumeroNotaFiscal;
                resumo.SerieNotaFiscal = resumo.SerieNotaFiscal ?? salvo.SerieNotaFiscal;
                resumo.NaturezaDaOperacao = resumo.NaturezaDaOperacao ?? salvo.NaturezaDaOperacao;
                resumo.InscricaoEstadualDestinatario = resumo.InscricaoEstadualDestinatario ?? salvo.InscricaoEstadualDestinatario;
                ResumosNFe[ResumosNFe.IndexOf(salvo)] = resumo;
            }
            return new List<int> { eventos, nfes };
        }

        [Rota("ComprasAPI/DFes/ListaResumos")]
        public static List<ResumoNFeDTO> ListaResumos(FiltroResumosNFesDTO filtro)
        {
            var cnpj = cnpjDaEmpresa(filtro.IdEmpresa);
            var periodo = filtro.PeriodoDeRecebimento ?? new BasicPeriodoDTO();
            return ResumosNFe
                .Where(r => r.CnpjCpfDaConsulta == cnpj)
                .Where(r => periodo.DataInicial == DateTime.MinValue || r.DataDoRecebimento.Date >= periodo.DataInicial.Date)
                .Where(r => periodo.DataFinal == DateTime.MinValue || r.DataDoRecebimento.Date <= periodo.DataFinal.Date)
                .OrderBy(r => r.DataDoRecebimento)
                .Select(r => comDataDeEntrada(r, false)).ToList();
        }

        [Rota("ComprasAPI/DFes/Resumo")]
        public static ResumoNFeDTO Resumo(int idResumo)
        {
            var resumo = ResumosNFe.FirstOrDefault(r => r.Id == idResumo);
            if (resumo == null) throw new Exception("Resumo de NF-e não encontrado!");
            return comDataDeEntrada(resumo, true);
        }

        [Rota("ComprasAPI/DFes/RegistraManifestacaoDoDestinatario")]
        public static void RegistraManifestacaoDoDestinatario(RegistroDeManifestacaoDoDestinatarioDTO registro)
        {
            var resumo = ResumosNFe.FirstOrDefault(r => r.Id == registro.IdResumo);
            if (resumo == null) throw new Exception("Resumo de NF-e não encontrado!");
            resumo.CodigoManifestacao = registro.CodigoManifestacao;
        }

        // The NSUs missing between the company's lowest and highest NSU received.
        [Rota("ComprasAPI/DFes/NsusAusentes")]
        public static List<string> NsusAusentes(int idEmpresa)
        {
            var nsus = NsusDFes.FirstOrDefault(n => n.Cnpj == cnpjDaEmpresa(idEmpresa))?.Nsus ?? new List<long>();
            if (!nsus.Any()) return new List<string>();
            var recebidos = new HashSet<long>(nsus);
            var ausentes = new List<string>();
            for (var nsu = nsus.Min(); nsu <= nsus.Max(); nsu++)
                if (!recebidos.Contains(nsu)) ausentes.Add(nsu.ToString("D15"));
            return ausentes;
        }

        // A zip of NF-e XMLs: each fills the summary of its access key, or makes one for the company that is its
        // recipient (or its emitter). Nothing is stored when an entry is refused.
        [Rota("ComprasAPI/DFes/ArmazenaXmls")]
        public static void ArmazenaXmls(EnvelopeDTO envelope)
        {
            var builder = new ResumoNFeBuilder();
            var lidos = new List<ResumoNFeDTO>();
            using (var zip = new ZipArchive(new MemoryStream(envelope.DadosAsByteArray), ZipArchiveMode.Read))
                foreach (var entrada in zip.Entries)
                {
                    ResumoNFeDTO lido;
                    try
                    {
                        string xml;
                        using (var leitor = new StreamReader(entrada.Open(), Encoding.UTF8))
                            xml = leitor.ReadToEnd();
                        if (!XDocument.Parse(xml).Descendants().Any(e => e.Name.LocalName == "infNFe")) throw new Exception();
                        lido = builder.CriaResumoUsandoSchemaProcNFe(xml, null, null);
                    }
                    catch (Exception)
                    {
                        throw new Exception(entrada.FullName + ": o arquivo não é um XML de NF-e!");
                    }
                    var destinatario = lido.CnpjCpfDestinatario;
                    var emitente = lido.Cnpj ?? lido.Cpf;
                    lido.CnpjCpfDaConsulta = ResumosNFe.Any(r => r.ChaveDeAcesso == lido.ChaveDeAcesso) ? null
                        : Banco.Conjunto<EmpresaDTO>("Empresas").Select(e => e.CnpjCpf.DesformataCnpjCpf()).FirstOrDefault(c => c == destinatario)
                          ?? Banco.Conjunto<EmpresaDTO>("Empresas").Select(e => e.CnpjCpf.DesformataCnpjCpf()).FirstOrDefault(c => c == emitente)
                          ?? throw new Exception(entrada.FullName + ": nenhuma empresa é destinatária ou emitente da NF-e!");
                    lidos.Add(lido);
                }
            foreach (var lido in lidos)
            {
                var salvos = ResumosNFe.Where(r => r.ChaveDeAcesso == lido.ChaveDeAcesso).ToList();
                foreach (var salvo in salvos)
                {
                    salvo.ArquivoXml = lido.ArquivoXml;
                    salvo.NumeroNotaFiscal = lido.NumeroNotaFiscal;
                    salvo.SerieNotaFiscal = lido.SerieNotaFiscal;
                    salvo.NaturezaDaOperacao = lido.NaturezaDaOperacao;
                    salvo.InscricaoEstadualDestinatario = lido.InscricaoEstadualDestinatario;
                    salvo.Valor = lido.Valor;
                }
                if (salvos.Any()) continue;
                lido.Nsu = null;
                lido.Id = Banco.NovoId(ResumosNFe, r => r.Id);
                ResumosNFe.Add(lido);
            }
        }

        private static NsusDeDFes nsusDe(string cnpj)
        {
            var nsus = NsusDFes.FirstOrDefault(n => n.Cnpj == cnpj);
            if (nsus == null) NsusDFes.Add(nsus = new NsusDeDFes { Cnpj = cnpj, UltimoNsu = "0" });
            return nsus;
        }

        private static string cnpjDaEmpresa(int idEmpresa)
        {
            var empresa = Banco.Conjunto<EmpresaDTO>("Empresas").FirstOrDefault(e => e.Id == idEmpresa);
            if (empresa == null) throw new Exception("Empresa não encontrada!");
            return empresa.CnpjCpf.DesformataCnpjCpf();
        }

        // DataDeEntrada is that of the purchase invoice with the same access key, read now.
        private static ResumoNFeDTO comDataDeEntrada(ResumoNFeDTO resumo, bool comXml)
        {
            var copia = Banco.Copia<ResumoNFeDTO>(resumo);
            copia.DataDeEntrada = Banco.Conjunto<NotaFiscalDeCompraDTO>("NotasFiscaisDeCompra").FirstOrDefault(n => n.ChaveDeAcesso == resumo.ChaveDeAcesso)?.DataDeEntrada;
            if (!comXml) copia.ArquivoXml = null;
            return copia;
        }
    }
}
