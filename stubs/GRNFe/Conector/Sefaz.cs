// Stand-in for the SEFAZ web services behind NFeConector (NFeDistribuicaoDFe, RecepcaoEvento): serves the NF-e XML
// files of the folder PastaDeDFes to their recipients, numbered as NSUs in name order, and records the events sent.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Infra.NFe.Conector;
using Servidor;

namespace GRNFe.Conector
{
    public static class Sefaz
    {
        public class NFe { public string Chave; public string Destinatario; public string Xml; public bool Cancelada; }
        public class Documento { public string Cnpj; public long Nsu; public string Schema; public string Chave; public string Xml; }
        public class Evento { public string Cnpj; public string Chave; public int TpEvento; public DateTime Data; public string Justificativa; }
        public class Consulta { public string Cnpj; public DateTime UltimaRespostaVazia; }

        private static readonly XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
        private static string pastaDeDFes;

        // Setting PastaDeDFes of the program's App.config (relative to the program's folder); default dfes/.
        public static string PastaDeDFes
        {
            get
            {
                if (pastaDeDFes != null) return pastaDeDFes;
                var pasta = ConfigurationManager.AppSettings["PastaDeDFes"];
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrEmpty(pasta) ? "dfes" : pasta);
            }
            set { pastaDeDFes = value; }
        }

        private static List<string> Arquivos => Banco.Conjunto<string>("SefazArquivos");
        private static List<NFe> NFes => Banco.Conjunto<NFe>("SefazNFes");
        private static List<Documento> Documentos => Banco.Conjunto<Documento>("SefazDocumentos");
        private static List<Evento> Eventos => Banco.Conjunto<Evento>("SefazEventos");
        private static List<Consulta> Consultas => Banco.Conjunto<Consulta>("SefazConsultas");

        public static RetDistDFeInt DistribuicaoPorUltimoNsu(string cnpj, long ultimoNsu)
        {
            Sincroniza();
            var consulta = Consultas.FirstOrDefault(c => c.Cnpj == cnpj);
            if (consulta != null && DateTime.Now - consulta.UltimaRespostaVazia < TimeSpan.FromHours(1))
                return new RetDistDFeInt { CStat = 656, XMotivo = string.Format("Rejeição: Consumo Indevido. Último NSU: {0:D15}", ultimoNsu) };
            var documentos = Documentos.Where(d => d.Cnpj == cnpj && d.Nsu > ultimoNsu).OrderBy(d => d.Nsu).Take(50).ToList();
            if (!documentos.Any())
            {
                if (consulta == null) Consultas.Add(consulta = new Consulta { Cnpj = cnpj });
                consulta.UltimaRespostaVazia = DateTime.Now;
                return nenhum();
            }
            return lote(documentos);
        }

        public static RetDistDFeInt DistribuicaoPorNsu(string cnpj, long nsu)
        {
            Sincroniza();
            var documento = Documentos.FirstOrDefault(d => d.Cnpj == cnpj && d.Nsu == nsu);
            return documento == null ? nenhum() : lote(new List<Documento> { documento });
        }

        public static RetDistDFeInt DistribuicaoPelaChave(string cnpj, string chave)
        {
            Sincroniza();
            var nfe = NFes.FirstOrDefault(n => n.Chave == chave && n.Destinatario == cnpj);
            if (nfe == null) return new RetDistDFeInt { CStat = 217, XMotivo = "Rejeição: NF-e não consta na base de dados da SEFAZ" };
            if (nfe.Cancelada) return new RetDistDFeInt { CStat = 653, XMotivo = "Rejeição: NF-e cancelada, arquivo indisponível para download" };
            if (!Eventos.Any(e => e.Cnpj == cnpj && e.Chave == chave && (e.TpEvento == 210200 || e.TpEvento == 210210)))
                return new RetDistDFeInt { CStat = 640, XMotivo = "Rejeição: Destinatário sem manifestação de Ciência ou Confirmação da Operação" };
            return lote(new List<Documento> { new Documento { Cnpj = cnpj, Schema = "procNFe_v4.00.xsd", Chave = chave, Xml = nfe.Xml, Nsu = 0 } });
        }

        public static RetEnvEvento RegistraManifestacao(int tpEvento, string cnpj, string justificativa, string chave)
        {
            Sincroniza();
            var nfe = NFes.FirstOrDefault(n => n.Chave == chave && n.Destinatario == cnpj);
            if (nfe == null) return evento(217, "Rejeição: NF-e não consta na base de dados da SEFAZ");
            if (nfe.Cancelada) return evento(650, "Rejeição: Evento de manifestação do destinatário para NF-e cancelada");
            var tamanho = justificativa?.Trim().Length ?? 0;
            if (tpEvento == 210240 && (tamanho < 15 || tamanho > 255))
                return evento(215, "Rejeição: Falha no schema XML do evento (xJust com 15 a 255 caracteres)");
            if (Eventos.Any(e => e.Cnpj == cnpj && e.Chave == chave && e.TpEvento == tpEvento))
                return evento(573, "Rejeição: Duplicidade de evento");
            Eventos.Add(new Evento { Cnpj = cnpj, Chave = chave, TpEvento = tpEvento, Data = DateTime.Now, Justificativa = justificativa });
            // With the recipient's ciência or confirmação the full NF-e becomes available to it, under a new NSU.
            if ((tpEvento == 210200 || tpEvento == 210210) && !Documentos.Any(d => d.Cnpj == cnpj && d.Chave == chave && d.Schema.StartsWith("procNFe")))
                Documentos.Add(new Documento { Cnpj = cnpj, Nsu = proximoNsu(cnpj), Schema = "procNFe_v4.00.xsd", Chave = chave, Xml = nfe.Xml });
            return evento(135, "Evento registrado e vinculado a NF-e");
        }

        // Numbers the folder's files not yet seen, in name order: an nfeProc gives its recipient a resNFe, an event on
        // a known NF-e gives that recipient the procEventoNFe (a cancellation marks the NF-e cancelled).
        private static void Sincroniza()
        {
            if (!Directory.Exists(PastaDeDFes)) return;
            foreach (var arquivo in Directory.GetFiles(PastaDeDFes, "*.xml").OrderBy(Path.GetFileName, StringComparer.Ordinal))
            {
                var nome = Path.GetFileName(arquivo);
                if (Arquivos.Contains(nome)) continue;
                Arquivos.Add(nome);
                XDocument xml;
                try { xml = XDocument.Load(arquivo); }
                catch (Exception) { continue; }
                var raiz = xml.Root.Name.LocalName;
                if (raiz == "nfeProc")
                {
                    var infNFe = xml.Descendants(ns + "infNFe").First();
                    var dest = infNFe.Element(ns + "dest");
                    var nfe = new NFe
                    {
                        Chave = infNFe.Attribute("Id").Value.Substring(3),
                        Destinatario = (string)dest?.Element(ns + "CNPJ") ?? (string)dest?.Element(ns + "CPF"),
                        Xml = xml.ToString(SaveOptions.DisableFormatting)
                    };
                    if (nfe.Destinatario == null || NFes.Any(n => n.Chave == nfe.Chave)) continue;
                    NFes.Add(nfe);
                    Documentos.Add(new Documento { Cnpj = nfe.Destinatario, Nsu = proximoNsu(nfe.Destinatario), Schema = "resNFe_v1.01.xsd", Chave = nfe.Chave, Xml = resNFe(xml, nfe) });
                }
                else if (raiz == "procEventoNFe")
                {
                    var infEvento = xml.Descendants(ns + "infEvento").First();
                    var nfe = NFes.FirstOrDefault(n => n.Chave == (string)infEvento.Element(ns + "chNFe"));
                    if (nfe == null) continue;
                    if ((string)infEvento.Element(ns + "tpEvento") == "110111") nfe.Cancelada = true;
                    Documentos.Add(new Documento { Cnpj = nfe.Destinatario, Nsu = proximoNsu(nfe.Destinatario), Schema = "procEventoNFe_v1.00.xsd", Chave = nfe.Chave, Xml = xml.ToString(SaveOptions.DisableFormatting) });
                }
            }
        }

        private static string resNFe(XDocument xml, NFe nfe)
        {
            var infNFe = xml.Descendants(ns + "infNFe").First();
            var emit = infNFe.Element(ns + "emit");
            var infProt = xml.Descendants(ns + "infProt").First();
            // This summary has no digVal element, which the resNFe schema of the national
            // distribution service carries between vNF and dhRecbto.
            var resumo = new XElement(ns + "resNFe", new XAttribute("versao", "1.01"),
                new XElement(ns + "chNFe", nfe.Chave),
                emit.Element(ns + "CNPJ") ?? emit.Element(ns + "CPF"),
                emit.Element(ns + "xNome"),
                emit.Element(ns + "IE"),
                infNFe.Element(ns + "ide").Element(ns + "dhEmi"),
                infNFe.Element(ns + "ide").Element(ns + "tpNF"),
                infNFe.Element(ns + "total").Element(ns + "ICMSTot").Element(ns + "vNF"),
                infProt.Element(ns + "dhRecbto"),
                infProt.Element(ns + "nProt"),
                new XElement(ns + "cSitNFe", nfe.Cancelada ? 3 : 1));
            return resumo.ToString(SaveOptions.DisableFormatting);
        }

        private static long proximoNsu(string cnpj)
        {
            var documentos = Documentos.Where(d => d.Cnpj == cnpj).ToList();
            return documentos.Any() ? documentos.Max(d => d.Nsu) + 1 : 1;
        }

        private static RetDistDFeInt nenhum() => new RetDistDFeInt { CStat = 137, XMotivo = "Nenhum documento localizado" };

        // As the service does, each document travels gzip-compressed and in base64.
        private static RetDistDFeInt lote(List<Documento> documentos) => new RetDistDFeInt
        {
            CStat = 138,
            XMotivo = "Documento localizado",
            Lote = new LoteDistDFeInt { DocsZip = documentos.Select(d => new DocZip { Nsu = d.Nsu.ToString("D15", CultureInfo.InvariantCulture), Schema = d.Schema, Documento = compacta(d.Xml) }).ToList() }
        };

        private static string compacta(string xml)
        {
            using (var saida = new MemoryStream())
            {
                using (var gzip = new GZipStream(saida, CompressionMode.Compress, true))
                {
                    var bytes = Encoding.UTF8.GetBytes(xml);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(saida.ToArray());
            }
        }

        private static RetEnvEvento evento(int cStat, string xMotivo) => new RetEnvEvento { Evento = new RetEvento { InfEvento = new InfRetEvento { CStat = cStat, XMotivo = xMotivo } } };
    }
}
