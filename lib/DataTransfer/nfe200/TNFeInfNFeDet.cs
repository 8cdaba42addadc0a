/*
 * XmlSerializer mapping for one det item of a version 2.00 infNFe: the product, then its taxes.
 * Where the XML allows one of several child elements, the field is typed object and carries one
 * XmlElement attribute per allowed name. The element name that appears selects the class to
 * create, so callers must test the runtime type. The Outr and ST groups keep a choice of values in
 * a string array with a parallel enum array that records which element each value came from.
 * Amounts and rates stay as strings.
 */
using Infra.NFe;
using System.Xml.Serialization;

namespace nfe200
{
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDet
    {
        public TNFeInfNFeDetProd prod;
        public TNFeInfNFeDetImposto imposto;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetProd
    {
        /// <summary>
        /// All values are kept as text, so quantities and prices must be parsed by the code that
        /// reads them.
        /// </summary>
        public string cProd, cEAN, xProd, NCM, EXTIPI, uCom, qCom, vUnCom, vProd, vFrete, vSeg, vDesc, vOutro;
        /// <summary>
        /// CFOP maps to a class rather than a string so that it can carry its own ToString.
        /// </summary>
        public TCfop CFOP;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TCfop
    {
        [XmlText] public string Value;
        /// <summary>
        /// Its text form follows the ItemN naming of the enum members, so a Value of 123 gives
        /// Item123.
        /// </summary>
        public override string ToString() => "Item" + Value;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImposto
    {
        /// <summary>
        /// ICMS and IPI children are collected into one array in document order, and each entry's
        /// type shows which element it came from.
        /// </summary>
        [XmlElement("ICMS", typeof(TNFeInfNFeDetImpostoICMS))]
        [XmlElement("IPI", typeof(TNFeInfNFeDetImpostoIPI))]
        public object[] Items;
        /// <summary>
        /// PIS and COFINS are single fields; an absent element leaves the field null.
        /// </summary>
        public TNFeInfNFeDetImpostoPIS PIS;
        public TNFeInfNFeDetImpostoCOFINS COFINS;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMS
    {
        /// <summary>
        /// The element name under ICMS decides which of these classes fills Item, and a child name
        /// that is not listed is not mapped.
        /// </summary>
        [XmlElement("ICMS00", typeof(TNFeInfNFeDetImpostoICMSICMS00))]
        [XmlElement("ICMS10", typeof(TNFeInfNFeDetImpostoICMSICMS10))]
        [XmlElement("ICMS20", typeof(TNFeInfNFeDetImpostoICMSICMS20))]
        [XmlElement("ICMS30", typeof(TNFeInfNFeDetImpostoICMSICMS30))]
        [XmlElement("ICMS40", typeof(TNFeInfNFeDetImpostoICMSICMS40))]
        [XmlElement("ICMS51", typeof(TNFeInfNFeDetImpostoICMSICMS51))]
        [XmlElement("ICMS60", typeof(TNFeInfNFeDetImpostoICMSICMS60))]
        [XmlElement("ICMS70", typeof(TNFeInfNFeDetImpostoICMSICMS70))]
        [XmlElement("ICMS90", typeof(TNFeInfNFeDetImpostoICMSICMS90))]
        [XmlElement("ICMSPart", typeof(TNFeInfNFeDetImpostoICMSICMSPart))]
        [XmlElement("ICMSST", typeof(TNFeInfNFeDetImpostoICMSICMSST))]
        [XmlElement("ICMSSN101", typeof(TNFeInfNFeDetImpostoICMSICMSSN101))]
        [XmlElement("ICMSSN102", typeof(TNFeInfNFeDetImpostoICMSICMSSN102))]
        [XmlElement("ICMSSN201", typeof(TNFeInfNFeDetImpostoICMSICMSSN201))]
        [XmlElement("ICMSSN202", typeof(TNFeInfNFeDetImpostoICMSICMSSN202))]
        [XmlElement("ICMSSN500", typeof(TNFeInfNFeDetImpostoICMSICMSSN500))]
        [XmlElement("ICMSSN900", typeof(TNFeInfNFeDetImpostoICMSICMSSN900))]
        public object Item;
    }

    /// <summary>
    /// Each ICMS variant maps only the fields listed on its line; other child elements of that
    /// variant are skipped.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS00 { public Torig orig; public string vBC, pICMS, vICMS; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS10 { public Torig orig; public string vICMS, vBCST, pICMSST, vICMSST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS20 { public Torig orig; public string vBC, pICMS, vICMS; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS30 { public Torig orig; public string vBCST, pICMSST, vICMSST; }

    /// <summary>
    /// CST is an enum here, so any text outside its XmlEnum values makes deserialization throw.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS40 { public Torig orig; public TNFeInfNFeDetImpostoICMSICMS40CST CST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS51 { public Torig orig; public TNFeInfNFeDetImpostoICMSICMS51CST CST; }

    /// <summary>
    /// Only orig is read for this variant.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS60 { public Torig orig; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS70 { public Torig orig; public string vBC, pICMS, vICMS, vBCST, pICMSST, vICMSST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMS90 { public Torig orig; public string vBC, pICMS, vICMS, vBCST, pICMSST, vICMSST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSPart { public Torig orig; public string vICMS, vICMSST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSST { public Torig orig; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSSN101 { public Torig orig; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSSN102 { public Torig orig; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSSN201 { public Torig orig; public string vICMSST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSSN202 { public Torig orig; public string vICMSST; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSSN500 { public Torig orig; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoICMSICMSSN900 { public Torig orig; public string vICMS, vICMSST; }

    /// <summary>
    /// Accepts only 40, 41 or 50 as CST text.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public enum TNFeInfNFeDetImpostoICMSICMS40CST { [XmlEnum("40")] Item40, [XmlEnum("41")] Item41, [XmlEnum("50")] Item50 }

    /// <summary>
    /// Accepts only 51 as CST text.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public enum TNFeInfNFeDetImpostoICMSICMS51CST { [XmlEnum("51")] Item51 }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoIPI
    {
        /// <summary>
        /// An IPINT element creates an empty object, so only its type carries meaning.
        /// </summary>
        [XmlElement("IPITrib", typeof(TNFeInfNFeDetImpostoIPIIPITrib))]
        [XmlElement("IPINT", typeof(TNFeInfNFeDetImpostoIPIIPINT))]
        public object Item;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoIPIIPITrib { public string vIPI; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoIPIIPINT { }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoPIS
    {
        /// <summary>
        /// Exactly one of these four elements fills Item.
        /// </summary>
        [XmlElement("PISAliq", typeof(TNFeInfNFeDetImpostoPISPISAliq))]
        [XmlElement("PISQtde", typeof(TNFeInfNFeDetImpostoPISPISQtde))]
        [XmlElement("PISNT", typeof(TNFeInfNFeDetImpostoPISPISNT))]
        [XmlElement("PISOutr", typeof(TNFeInfNFeDetImpostoPISPISOutr))]
        public object Item;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoPISPISAliq { public string CST, vBC, pPIS, vPIS; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoPISPISQtde { public string CST, qBCProd, vAliqProd, vPIS; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoPISPISNT { public string CST; }

    /// <summary>
    /// pPIS, qBCProd, vAliqProd and vBC values go into Items in document order.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoPISPISOutr
    {
        public string CST;
        [XmlElement("pPIS", typeof(string))]
        [XmlElement("qBCProd", typeof(string))]
        [XmlElement("vAliqProd", typeof(string))]
        [XmlElement("vBC", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items;
        /// <summary>
        /// XmlIgnore keeps this out of the XML itself; the serializer fills it during reading, and
        /// its member names must match the element names exactly.
        /// </summary>
        [XmlElement("ItemsElementName")] [XmlIgnore] public ItemsChoiceType1[] ItemsElementName;
        public string vPIS;
    }

    /// <summary>
    /// Same choice layout as PISOutr, with ItemsChoiceType2 naming the elements.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoPISST
    {
        [XmlElement("pPIS", typeof(string))]
        [XmlElement("qBCProd", typeof(string))]
        [XmlElement("vAliqProd", typeof(string))]
        [XmlElement("vBC", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items;
        [XmlElement("ItemsElementName")] [XmlIgnore] public ItemsChoiceType2[] ItemsElementName;
        public string vPIS;
    }

    /// <summary>
    /// Exactly one of these four elements fills Item.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoCOFINS
    {
        [XmlElement("COFINSAliq", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSAliq))]
        [XmlElement("COFINSQtde", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSQtde))]
        [XmlElement("COFINSNT", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSNT))]
        [XmlElement("COFINSOutr", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSOutr))]
        public object Item;
    }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSAliq { public string CST, vBC, pCOFINS, vCOFINS; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSQtde { public string CST, qBCProd, vAliqProd, vCOFINS; }

    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSNT { public string CST; }

    /// <summary>
    /// Same layout as PISOutr, with pCOFINS in place of pPIS and ItemsChoiceType3 naming the
    /// elements.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSOutr
    {
        public string CST;
        [XmlElement("pCOFINS", typeof(string))]
        [XmlElement("qBCProd", typeof(string))]
        [XmlElement("vAliqProd", typeof(string))]
        [XmlElement("vBC", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items;
        [XmlElement("ItemsElementName")] [XmlIgnore] public ItemsChoiceType3[] ItemsElementName;
        public string vCOFINS;
    }

    /// <summary>
    /// Same layout again, with ItemsChoiceType4 naming the elements.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns)]
    public class TNFeInfNFeDetImpostoCOFINSST
    {
        [XmlElement("pCOFINS", typeof(string))]
        [XmlElement("qBCProd", typeof(string))]
        [XmlElement("vAliqProd", typeof(string))]
        [XmlElement("vBC", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public string[] Items;
        [XmlElement("ItemsElementName")] [XmlIgnore] public ItemsChoiceType4[] ItemsElementName;
        public string vCOFINS;
    }

    /// <summary>
    /// IncludeInSchema false keeps these choice enums out of any generated schema. Each member name
    /// must equal an element name in the matching XmlElement list.
    /// </summary>
    [XmlType(Namespace = NFeDeserializer.Ns, IncludeInSchema = false)]
    public enum ItemsChoiceType1 { pPIS, qBCProd, vAliqProd, vBC }

    [XmlType(Namespace = NFeDeserializer.Ns, IncludeInSchema = false)]
    public enum ItemsChoiceType2 { pPIS, qBCProd, vAliqProd, vBC }

    [XmlType(Namespace = NFeDeserializer.Ns, IncludeInSchema = false)]
    public enum ItemsChoiceType3 { pCOFINS, qBCProd, vAliqProd, vBC }

    [XmlType(Namespace = NFeDeserializer.Ns, IncludeInSchema = false)]
    public enum ItemsChoiceType4 { pCOFINS, qBCProd, vAliqProd, vBC }
}
