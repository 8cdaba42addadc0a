/*
 * Defines the shapes that System.Xml.Serialization.XmlSerializer fills when it reads an invoice
 * body. TNFeInfNFe has one field per section, and each section is a small class that keeps only
 * the elements listed. All types share the namespace in NFeDeserializer.Ns, and input elements
 * with no matching field are skipped. Amounts, dates and codes stay as raw strings.
 */
using Infra.NFe;
using System.Xml.Serialization;

namespace nfe310
{
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFe
    {
        /// <summary>
        /// Read from an attribute named Id rather than a child element, and kept as its text.
        /// </summary>
        [XmlAttribute(DataType = "ID")] public string Id;
        public TNFeInfNFeIde ide;
        public TNFeInfNFeEmit emit;
        public TNFeInfNFeDest dest;
        /// <summary>
        /// Each repeated det element fills one entry in document order, with no wrapping element
        /// around them.
        /// </summary>
        [XmlElement("det")] public TNFeInfNFeDet[] det;
        public TNFeInfNFeTotal total;
        public TNFeInfNFeTransp transp;
        public TNFeInfNFeCobr cobr;
        public TNFeInfNFeInfAdic infAdic;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeIde
    {
        /// <summary>
        /// If the element is absent, the enum keeps its zero value, which is the first member, so
        /// absence looks the same as the first listed code. Text that is not listed in the enum
        /// makes deserialization throw.
        /// </summary>
        public TAmb tpAmb;
        public TNFeInfNFeIdeTpNF tpNF;
        public string dhEmi;
        public TMod mod;
        public string nNF, serie, natOp;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeEmit
    {
        public string CNPJ, CPF, xNome, xFant, IE, IM;
        public TEnderEmi enderEmit;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TEnderEmi
    {
        public string UF, xLgr, nro, xCpl, xBairro, cMun, xMun, CEP, fone;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDest
    {
        public string CNPJ, CPF, IE;
        public TEndereco enderDest;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TEndereco
    {
        public string UF;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeCobr
    {
        [XmlElement("dup")] public TNFeInfNFeCobrDup[] dup;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeCobrDup
    {
        public string dVenc;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeInfAdic
    {
        public string infCpl;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeTransp
    {
        public string modFrete;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeTotal
    {
        public TNFeInfNFeTotalRetTrib retTrib;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeTotalRetTrib
    {
        public string vIRRF, vRetPIS, vRetCOFINS, vRetCSLL, vRetPrev;
    }

    /// <summary>
    /// XmlEnum pairs each member with its exact element text, so "1" reads as Item1 and Item1 is
    /// written back as "1".
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public enum TAmb { [XmlEnum("1")] Item1, [XmlEnum("2")] Item2 }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public enum TNFeInfNFeIdeTpNF { [XmlEnum("0")] Item0, [XmlEnum("1")] Item1 }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public enum TMod { [XmlEnum("55")] Item55, [XmlEnum("65")] Item65 }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public enum Torig
    {
        [XmlEnum("0")] Item0, [XmlEnum("1")] Item1, [XmlEnum("2")] Item2, [XmlEnum("3")] Item3, [XmlEnum("4")] Item4,
        [XmlEnum("5")] Item5, [XmlEnum("6")] Item6, [XmlEnum("7")] Item7, [XmlEnum("8")] Item8
    }
}
