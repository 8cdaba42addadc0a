/*
 * Turns an NFe XML file or stream into one of the nfe200, nfe310 or nfe400 TNFeInfNFe objects. The
 * choice follows the versao attribute of the first infNFe element. Only that element is
 * deserialized, so any envelope around it is ignored, and callers receive object and must test its
 * type.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Infra.NFe
{
    public class NFeDeserializer
    {
        /// <summary>
        /// The NFe namespace, shared by the XmlType attributes and by ResumoNFeBuilder.
        /// </summary>
        internal const string Ns = "http://www.portalfiscal.inf.br/nfe";
        /// <summary>
        /// Each Lazy builds its serializer on first use and keeps it, so later documents of the
        /// same version reuse one instance.
        /// </summary>
        private static readonly Lazy<XmlSerializer> serializer200 = new Lazy<XmlSerializer>(() => cria(typeof(nfe200.TNFeInfNFe)));
        private static readonly Lazy<XmlSerializer> serializer310 = new Lazy<XmlSerializer>(() => cria(typeof(nfe310.TNFeInfNFe)));
        private static readonly Lazy<XmlSerializer> serializer400 = new Lazy<XmlSerializer>(() => cria(typeof(nfe400.TNFeInfNFe)));

        public NFeDeserializer() { }

        public object Deserialize(string caminhoDoArquivo)
        {
            var documento = new XmlDocument();
            documento.Load(caminhoDoArquivo);
            return deserialize(documento);
        }

        public object Deserialize(Stream stream)
        {
            var documento = new XmlDocument();
            documento.Load(stream);
            return deserialize(documento);
        }

        private static object deserialize(XmlDocument documento)
        {
            // Looks up the first infNFe in the NFe namespace at any depth. When there is none,
            // versao is null and the default branch throws.
            var infNFe = documento.GetElementsByTagName("infNFe", Ns)[0] as XmlElement;
            string versao = infNFe?.GetAttribute("versao");
            XmlSerializer serializer;
            switch (versao)
            {
                case "2.00": serializer = serializer200.Value; break;
                case "3.10": serializer = serializer310.Value; break;
                case "4.00": serializer = serializer400.Value; break;
                // Any version other than 2.00, 3.10 or 4.00 is refused with an exception that
                // names the version it read.
                default: throw new Exception(string.Format("XML versão {0} não suportada!", versao));
            }
            // XmlNodeReader feeds only the infNFe subtree to the serializer, which is why cria
            // declares infNFe as the root.
            using (var reader = new XmlNodeReader(infNFe))
                return serializer.Deserialize(reader);
        }

        /// <summary>
        /// Overrides the root name and namespace so the serializer accepts an infNFe element as its
        /// document root.
        /// </summary>
        private static XmlSerializer cria(System.Type tipo) => new XmlSerializer(tipo, new XmlRootAttribute("infNFe") { Namespace = Ns });
    }
}
