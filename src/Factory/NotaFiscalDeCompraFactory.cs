/*
 * Converts a deserialized NF-e infNFe object of layout 2.00, 3.10 or 4.00 into a
 * NotaFiscalDeCompraDTO. The public Cria picks one of three private cria overloads by the object's
 * exact runtime type. Each overload rejects notes outside the production environment. It then
 * fills the header from the XML together with the caller's company, supplier and state
 * registration, and the ano agrícola whose range holds the emission date. Next it builds one
 * ItemDTO per det entry with its ICMS, IPI, PIS and COFINS fields, derives each item's net value
 * and accounting classification, and seeds the withholdings list before writing any retTrib
 * amounts into it. The 4.00 overload also books the gap between the item net totals and vNF as a
 * note-level discount, and every overload gets the entry date from dataDeEntrada, which follows a
 * user preference.
 */
using Constants.VO;
using DataTransfer.DTO;
using DataTransfer.Factory;
using Facilities.classes;
using Infra.NFe;
using Infra.Type;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoVia.Factory
{
    /// <summary>
    /// Holds no fields, so an instance carries nothing from one conversion to the next. Each call
    /// builds a new DTO and creates a new ClassificacaoContabilFactory for every item.
    /// </summary>
    public class NotaFiscalDeCompraFactory
    {
        /// <summary>
        /// nfe must be the infNFe object of a supported layout. The tests compare GetType() for
        /// equality, so a subclass of a supported type, or any other object, falls through to the
        /// exception. A null nfe throws NullReferenceException at GetType(). empresa, fornecedor
        /// and anosAgricolas are dereferenced without checks in every overload. inscricaoEstadual
        /// may be null, and then IdInscricaoEstadual and NumeroDaInscricaoEstadual stay null.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(object nfe,
                                          EmpresaDTO empresa,
                                          ClienteFornecedorDTO fornecedor,
                                          IEnumerable<AnoAgricolaDTO> anosAgricolas,
                                          InscricaoEstadualDTO inscricaoEstadual)
        {
            // The tests below run from the oldest layout to the newest; at most one can match,
            // because each compares against a distinct type.
            Type nfeTipo = nfe.GetType();

            // The as cast cannot yield null here, because the exact type was just confirmed, so
            // each overload always receives a non-null object.
            if (nfeTipo == typeof(nfe200.TNFeInfNFe))
                return cria(nfe as nfe200.TNFeInfNFe, empresa, fornecedor, anosAgricolas, inscricaoEstadual);
            if (nfeTipo == typeof(nfe310.TNFeInfNFe))
                return cria(nfe as nfe310.TNFeInfNFe, empresa, fornecedor, anosAgricolas, inscricaoEstadual);
            if (nfeTipo == typeof(nfe400.TNFeInfNFe))
                return cria(nfe as nfe400.TNFeInfNFe, empresa, fornecedor, anosAgricolas, inscricaoEstadual);

            // Type.ToString gives the full type name, so the message names the unrecognised class
            // rather than a layout number.
            throw new Exception(string.Format("XML versão {0} não suportada!", nfeTipo));
        }

        /// <summary>
        /// Layout 2.00 conversion. It fixes CodigoDocumentoFiscalIcms at 55 instead of reading
        /// ide.mod, and it maps ICMS 70 with both its own fields and its ST fields. It iterates
        /// imposto.Items directly and makes no ValorDoDesconto adjustment against vNF.
        /// </summary>
        private NotaFiscalDeCompraDTO cria(nfe200.TNFeInfNFe nfe,
                                           EmpresaDTO empresa,
                                           ClienteFornecedorDTO fornecedor,
                                           IEnumerable<AnoAgricolaDTO> anosAgricolas,
                                           InscricaoEstadualDTO inscricaoEstadual)
        {
            // tpAmb 1 is the production environment in the NF-e layout. Any other value, including
            // the homologação (test) environment, aborts the conversion before anything is built,
            // so no partial DTO is returned.
            if (nfe.ide.tpAmb != nfe200.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação!");

            // tpNF Item0 marks an entry note, and every other value is treated as an exit. The
            // flag sets the TipoDeOperacao text and decides which CFOP field each item fills. It
            // also swaps the two state fields: for an entry note, SiglaDoEstadoDeDestino takes the
            // emitter's UF and SiglaDoEstadoDeOrigem the recipient's; for an exit note it is the
            // other way round. Example: an entry note from an emitter in SP to a recipient in MT
            // gives destino SP and origem MT.
            bool notaEhDeEntrada = nfe.ide.tpNF == nfe200.TNFeInfNFeIdeTpNF.Item0;

            // dEmi in 2.00 is a date only. In 3.10 and 4.00, dhEmi carries a time and its offset: the date is
            // the one written in the document, whatever the machine's time zone.
            DateTime dataDeEmissao = Convert.ToDateTime(nfe.ide.dEmi);

            // Counts the duplicatas in cobr, treating a missing cobr or dup as zero.
            // DataDeVencimento uses the count: only a note with exactly one duplicata that has
            // dVenc takes that due date. Zero duplicatas, two or more, or a single one without
            // dVenc fall back to the emission date; for example, three installments give a due
            // date equal to the emission date. The short-circuit order of that condition keeps
            // dup[0] from being read when the count is zero.
            int quantidadeDeParcelas = nfe.cobr?.dup?.Length ?? 0;

            // Takes the first ano agrícola whose DataInicial and DataFinal enclose the emission
            // date, with both bounds inclusive. When ranges overlap, the earliest in enumeration
            // order wins. When none matches, IdAnoAgricola becomes 0 and NomeDoAnoAgricola null,
            // without an exception. A null anosAgricolas makes FirstOrDefault throw
            // ArgumentNullException.
            var anoAgricola = anosAgricolas.FirstOrDefault(a => a.DataInicial <= dataDeEmissao &&
                                                                a.DataFinal >= dataDeEmissao);

            // Company and supplier fields are copied from empresa and fornecedor, not from the
            // emit or dest groups of the XML. ChaveDeAcesso drops the first three characters of
            // the infNFe Id and keeps the next 44, the length of an access key; an Id shorter than
            // 47 characters throws ArgumentOutOfRangeException. A non-numeric nNF makes
            // Convert.ToInt32 throw FormatException. ModalidadeFrete is the text Right(1) returns
            // from the modFrete enum name, converted with ToInt. NotasReferenciadas and Itens
            // start empty so later steps can add to them.
            NotaFiscalDeCompraDTO notaFiscalDeCompra = new NotaFiscalDeCompraDTO
            {
                Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO
                {
                    CnpjCpf = empresa.CnpjCpf,
                    Id = empresa.Id,
                    NomeFantasia = empresa.Nome,
                    RazaoSocial = empresa.RazaoSocial,
                },
                TipoDeOperacao = notaEhDeEntrada ? "ENTRADA" : "SAÍDA",
                CodigoDocumentoFiscalIcms = "55",
                DataDeEntrada = dataDeEntrada(dataDeEmissao),
                DataDeEmissao = dataDeEmissao,
                DataDeVencimento = quantidadeDeParcelas == 0 || quantidadeDeParcelas > 1 || nfe.cobr.dup[0].dVenc == null ? dataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc),
                NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF),
                SerieNotaFiscal = nfe.ide.serie,
                SiglaDoEstadoDeDestino = notaEhDeEntrada ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString(),
                IdFornecedor = fornecedor.Id,
                NomeDoFornecedor = fornecedor.Nome,
                NomeFantasiaDoFornecedor = fornecedor.NomeFantasia,
                CnpjCpfDoFornecedor = fornecedor.CpfCnpj,
                InscricaoEstadualDoFornecedor = fornecedor.InscricaoEstadual,
                SiglaDoEstadoDeOrigem = notaEhDeEntrada ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString(),
                ChaveDeAcesso = nfe.Id.Substring(3, 44),
                NaturezaDaOperacao = nfe.ide.natOp,
                InformacoesComplementares = nfe.infAdic?.infCpl,
                IdAnoAgricola = anoAgricola?.Id ?? 0,
                NomeDoAnoAgricola = anoAgricola?.AnoFormatado,
                IdInscricaoEstadual = inscricaoEstadual?.Id,
                NumeroDaInscricaoEstadual = inscricaoEstadual?.Numero,
                ModalidadeFrete = nfe.transp.modFrete.ToString().Right(1).ToInt(),
                NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(),
            };

            foreach (var item in nfe.det)
            {
                // The XML writes numbers with a dot, which is replaced by a comma before
                // Convert.ToDecimal parses them with the current culture, so these lines expect a
                // culture whose decimal separator is the comma. vFrete, vSeg, vOutro and vDesc are
                // optional and become zero when absent; a null qCom, vUnCom or vProd throws at
                // Replace. ValorUnitario is rounded to four places with the default to-even rule,
                // so 12.34565 becomes 12.3456.
                NotaFiscalDeCompraDTO.ItemDTO itemDto = new NotaFiscalDeCompraDTO.ItemDTO
                {
                    AbreviaturaDaUnidade = item.prod == null || item.prod.uCom == null ? string.Empty : item.prod.uCom.Trim().ToUpper(),
                    Especificacoes = item.prod.xProd,
                    Quantidade = Convert.ToDecimal(item.prod.qCom.Replace(".", ",")),
                    ValorUnitario = Math.Round(Convert.ToDecimal(item.prod.vUnCom.Replace(".", ",")), 4),
                    Valor = Convert.ToDecimal(item.prod.vProd.Replace(".", ",")),
                    ValorFrete = item.prod.vFrete == null ? decimal.Zero : Convert.ToDecimal(item.prod.vFrete.Replace(".", ",")),
                    ValorSeguro = item.prod.vSeg == null ? decimal.Zero : Convert.ToDecimal(item.prod.vSeg.Replace(".", ",")),
                    ValorOutrasDespesas = item.prod.vOutro == null ? decimal.Zero : Convert.ToDecimal(item.prod.vOutro.Replace(".", ",")),
                    ValorDesconto = item.prod.vDesc == null ? decimal.Zero : Convert.ToDecimal(item.prod.vDesc.Replace(".", ",")),
                    CfopEntrada = notaFiscalDeCompra.TipoDeOperacao == "ENTRADA" ? Convert.ToInt32(item.prod.CFOP.ToString().Substring(4, 4)) : ((int?)null),
                    CfopSaida = notaFiscalDeCompra.TipoDeOperacao == "SAÍDA" ? Convert.ToInt32(item.prod.CFOP.ToString().Substring(4, 4)) : ((int?)null),
                    GTINDoProduto = item.prod.cEAN,
                    CodigoNcmDoProduto = item.prod.NCM,
                    CodigoExcecaoIpiDoProduto = item.prod.EXTIPI,
                    CodigoDoProduto = item.prod.cProd,
                    Destino = "Consumo",
                };

                // The item is added to the list first, and the tax steps that follow keep writing
                // their fields through itemDto.
                notaFiscalDeCompra.Itens.Add(itemDto);

                // imposto.Items holds the item's tax groups, whose types vary. Each group is
                // matched by exact runtime type, and any group type not tested here is passed
                // over. A field that no branch writes keeps whatever value the new ItemDTO started
                // with.
                foreach (var imp in item.imposto.Items)
                {
                    // icms.Item holds one CST-specific subgroup, so of the separate if statements
                    // below only the one whose type equals it runs. CstIcmsOrigem is set from
                    // CstIcmsVO codes only in the CST-numbered branches. The ICMSPart, ICMSST and
                    // Simples Nacional ICMSSN branches leave it as it was.
                    if (imp.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imp as nfe200.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS00;

                            // OrigemMercadoria is set the same way, through ConvertToString on
                            // orig, in every ICMS branch, so the origin is stored for each
                            // recognised ICMS group.
                            itemDto.OrigemMercadoria = icms00.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributadaIntegralmente00.Codigo;
                            // CST 00 carries the full set of own ICMS fields: rate, base and
                            // value, each read from the XML text through
                            // MyString.ConvertToDecimal.
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms00.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms00.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms00.vICMS);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS10;

                            itemDto.OrigemMercadoria = icms10.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.SubstituicaoTributaria10.Codigo;
                            // In this layout the CST 10 branch stores the ST rate, base and value
                            // plus the own ICMS value, but not the own base or rate.
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms10.pICMSST);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms10.vBCST);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms10.vICMS);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms10.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS20;

                            itemDto.OrigemMercadoria = icms20.orig.ConvertToString();
                            // CST 20 maps to BaseReduzida20 and fills the same three own ICMS
                            // fields as CST 00, taking vBC as written in the XML.
                            itemDto.CstIcmsOrigem = CstIcmsVO.BaseReduzida20.Codigo;
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms20.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms20.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms20.vICMS);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS30;

                            itemDto.OrigemMercadoria = icms30.orig.ConvertToString();
                            // CST 30 fills only ST fields; ValorIcms is not written in this
                            // branch.
                            itemDto.CstIcmsOrigem = CstIcmsVO.IsentaOuNaoTributadaST30.Codigo;
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms30.pICMSST);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms30.vBCST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms30.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            var icms40 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS40;

                            itemDto.OrigemMercadoria = icms40.orig.ConvertToString();

                            // The ICMS40 group covers three CSTs, so the code comes from its CST
                            // element: 40, 41 and 50 map to their CstIcmsVO codes. A value outside
                            // these three leaves CstIcmsOrigem unset. No amount is written for
                            // this group.
                            switch (icms40.CST)
                            {
                                case nfe200.TNFeInfNFeDetImpostoICMSICMS40CST.Item40:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.Isenta40.Codigo;
                                    break;
                                case nfe200.TNFeInfNFeDetImpostoICMSICMS40CST.Item41:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.NaoTributada41.Codigo;
                                    break;
                                case nfe200.TNFeInfNFeDetImpostoICMSICMS40CST.Item50:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.Suspensao50.Codigo;
                                    break;
                            }
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            var icms51 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS51;

                            itemDto.OrigemMercadoria = icms51.orig.ConvertToString();
                            // For CST 51, and likewise CST 60 below, only origin and CST are
                            // stored; no value from the group is read.
                            itemDto.CstIcmsOrigem = CstIcmsVO.Diferimento51.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            var icms60 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS60;

                            itemDto.OrigemMercadoria = icms60.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.CobradoAnteriormenteST60.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS70;

                            itemDto.OrigemMercadoria = icms70.orig.ConvertToString();
                            // In the 2.00 layout, CST 70 stores both the own ICMS rate, base and
                            // value and the ST rate, base and value, the same six fields as CST
                            // 90.
                            itemDto.CstIcmsOrigem = CstIcmsVO.BaseReduzidaST70.Codigo;
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms70.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms70.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms70.vICMS);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms70.pICMSST);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms70.vBCST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms70.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS90;

                            itemDto.OrigemMercadoria = icms90.orig.ConvertToString();
                            // CST 90 is the widest mapping: own ICMS rate, base and value, then ST
                            // base, rate and value.
                            itemDto.CstIcmsOrigem = CstIcmsVO.Outras90.Codigo;
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms90.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms90.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms90.vICMS);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms90.vBCST);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms90.pICMSST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms90.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSPart;

                            itemDto.OrigemMercadoria = icmsPart.orig.ConvertToString();
                            // ICMSPart stores origin, the own ICMS value and the ST value. It sets
                            // no CST, so CstIcmsOrigem keeps its earlier value.
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icmsPart.vICMS);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmsPart.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            var icmsSt = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSST;

                            itemDto.OrigemMercadoria = icmsSt.orig.ConvertToString();
                            // ICMSST forces ValorIcms to zero and stores no CST and no ST amount.
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            var icmssn101 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN101;

                            itemDto.OrigemMercadoria = icmssn101.orig.ConvertToString();
                            // SN101 here, and SN102 and SN500 below, set ValorIcms to zero; none
                            // of these three sets a CST or any ST field.
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            var icmssn102 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN102;

                            itemDto.OrigemMercadoria = icmssn102.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmssn201 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN201;

                            itemDto.OrigemMercadoria = icmssn201.orig.ConvertToString();
                            // SN201 and SN202 take only ValorIcmsSt from the group; ValorIcms is
                            // left untouched.
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn201.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmssn202 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN202;

                            itemDto.OrigemMercadoria = icmssn202.orig.ConvertToString();
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn202.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            var icmssn500 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN500;

                            itemDto.OrigemMercadoria = icmssn500.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmssn900 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN900;

                            itemDto.OrigemMercadoria = icmssn900.orig.ConvertToString();
                            // SN900 is the only Simples Nacional branch that reads both an own
                            // ICMS value and an ST value.
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icmssn900.vICMS);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn900.vICMSST);
                        }
                    }

                    // IPITrib supplies the taxed IPI value, and IPINT writes zero. ValorIpi later
                    // enters ValorAcrescimosEDescontos, so whichever branch ran decides the IPI
                    // part of the item's net value.
                    if (imp.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPI))
                    {
                        var ipi = imp as nfe200.TNFeInfNFeDetImpostoIPI;

                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPITrib))
                        {
                            var ipitrib = ipi.Item as nfe200.TNFeInfNFeDetImpostoIPIIPITrib;

                            itemDto.ValorIpi = MyString.ConvertToDecimal(ipitrib.vIPI);
                        }

                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPINT))
                        {
                            itemDto.ValorIpi = decimal.Zero;
                        }
                    }
                }

                // PIS and COFINS are separate properties of imposto, not members of Items, so they
                // are handled after the loop and only when present. pisGrupo.Item is one of five
                // types, and the ST type fills the separate St fields and sets no CstPis.
                if (item.imposto.PIS != null)
                {
                    var pisGrupo = item.imposto.PIS;

                    if (pisGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISAliq))
                    {
                        var pisAliq = pisGrupo.Item as nfe200.TNFeInfNFeDetImpostoPISPISAliq;

                        // CstPis holds text: the result of Right(2) on the CST enum's name, not
                        // the enum itself.
                        itemDto.CstPis = pisAliq.CST.ToString().Right(2);
                        itemDto.ValorBcPis = MyString.ConvertToDecimal(pisAliq.vBC);
                        itemDto.AliquotaPis = MyString.ConvertToDecimal(pisAliq.pPIS);
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisAliq.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISQtde))
                    {
                        var pisQtde = pisGrupo.Item as nfe200.TNFeInfNFeDetImpostoPISPISQtde;

                        itemDto.CstPis = pisQtde.CST.ToString().Right(2);
                        // For quantity-based PIS, the quantity base qBCProd goes into ValorBcPis
                        // and the amount per unit vAliqProd into AliquotaPis. These are the same
                        // fields the percentage form fills, so for this type they hold a quantity
                        // and an amount per unit.
                        itemDto.ValorBcPis = MyString.ConvertToDecimal(pisQtde.qBCProd);
                        itemDto.AliquotaPis = MyString.ConvertToDecimal(pisQtde.vAliqProd);
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisQtde.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISNT))
                    {
                        var pisNt = pisGrupo.Item as nfe200.TNFeInfNFeDetImpostoPISPISNT;

                        // PISNT carries only a CST; base, rate and value stay as they were.
                        itemDto.CstPis = pisNt.CST.ToString().Right(2);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISOutr))
                    {
                        var pisOutr = pisGrupo.Item as nfe200.TNFeInfNFeDetImpostoPISPISOutr;

                        itemDto.CstPis = pisOutr.CST.ToString().Right(2);

                        // ItemsElementName and Items are parallel arrays from the XML choice:
                        // entry i of the first names which element Items[i] holds. Both rate forms
                        // land in AliquotaPis and both base forms in ValorBcPis, so if both appear
                        // the later index wins. Example: names [vBC, pPIS] with items ["100.00",
                        // "1.65"] put the first into ValorBcPis and the second into AliquotaPis. A
                        // name outside the four cases is skipped.
                        for (int i = 0; i < pisOutr.ItemsElementName.Length; i++)
                        {
                            switch (pisOutr.ItemsElementName[i])
                            {
                                case nfe200.ItemsChoiceType1.pPIS: itemDto.AliquotaPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe200.ItemsChoiceType1.qBCProd: itemDto.ValorBcPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe200.ItemsChoiceType1.vAliqProd: itemDto.AliquotaPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe200.ItemsChoiceType1.vBC: itemDto.ValorBcPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                            }
                        }

                        // vPIS sits outside the choice arrays and is read after the loop,
                        // whichever base form was given.
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisOutr.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISST))
                    {
                        var pisSt = pisGrupo.Item as nfe200.TNFeInfNFeDetImpostoPISST;

                        // PISST fills the St-suffixed rate and base through the same
                        // parallel-array walk, then ValorPisSt from vPIS. No CST is stored for it.
                        for (int i = 0; i < pisSt.ItemsElementName.Length; i++)
                        {
                            switch (pisSt.ItemsElementName[i])
                            {
                                case nfe200.ItemsChoiceType2.pPIS: itemDto.AliquotaPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe200.ItemsChoiceType2.qBCProd: itemDto.ValorBcPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe200.ItemsChoiceType2.vAliqProd: itemDto.AliquotaPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe200.ItemsChoiceType2.vBC: itemDto.ValorBcPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                            }
                        }

                        itemDto.ValorPisSt = MyString.ConvertToDecimal(pisSt.vPIS);
                    }
                }

                // COFINS mirrors the PIS block field for field and writes to the Cofins
                // properties, with the same five inner types and the same Right(2) CST text.
                if (item.imposto.COFINS != null)
                {
                    var cofinsGrupo = item.imposto.COFINS;

                    if (cofinsGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
                    {
                        var cofinsAliq = cofinsGrupo.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSAliq;

                        itemDto.CstCofins = cofinsAliq.CST.ToString().Right(2);
                        itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsAliq.vBC);
                        itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsAliq.pCOFINS);
                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsAliq.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSQtde))
                    {
                        var cofinsQtde = cofinsGrupo.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSQtde;

                        itemDto.CstCofins = cofinsQtde.CST.ToString().Right(2);
                        // As with PIS, quantity-based COFINS puts the quantity into ValorBcCofins
                        // and the amount per unit into AliquotaCofins.
                        itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsQtde.qBCProd);
                        itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsQtde.vAliqProd);
                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsQtde.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSNT))
                    {
                        var cofinsNt = cofinsGrupo.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSNT;

                        itemDto.CstCofins = cofinsNt.CST.ToString().Right(2);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSOutr))
                    {
                        var cofinsOutr = cofinsGrupo.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSOutr;

                        itemDto.CstCofins = cofinsOutr.CST.ToString().Right(2);

                        // Same parallel-array walk as for PISOutr: pCOFINS or vAliqProd fill
                        // AliquotaCofins, and vBC or qBCProd fill ValorBcCofins. The later index
                        // wins when both forms of one field appear.
                        for (int i = 0; i < cofinsOutr.ItemsElementName.Length; i++)
                        {
                            switch (cofinsOutr.ItemsElementName[i])
                            {
                                case nfe200.ItemsChoiceType3.pCOFINS: itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe200.ItemsChoiceType3.qBCProd: itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe200.ItemsChoiceType3.vAliqProd: itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe200.ItemsChoiceType3.vBC: itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                            }
                        }

                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsOutr.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSST))
                    {
                        var cofinsSt = cofinsGrupo.Item as nfe200.TNFeInfNFeDetImpostoCOFINSST;

                        // COFINSST writes only the St fields and leaves CstCofins unset.
                        for (int i = 0; i < cofinsSt.ItemsElementName.Length; i++)
                        {
                            switch (cofinsSt.ItemsElementName[i])
                            {
                                case nfe200.ItemsChoiceType4.pCOFINS: itemDto.AliquotaCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe200.ItemsChoiceType4.qBCProd: itemDto.ValorBcCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe200.ItemsChoiceType4.vAliqProd: itemDto.AliquotaCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe200.ItemsChoiceType4.vBC: itemDto.ValorBcCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                            }
                        }

                        itemDto.ValorCofinsSt = MyString.ConvertToDecimal(cofinsSt.vCOFINS);
                    }
                }

                // Runs after every tax block, because it reads ValorIpi and ValorIcmsSt. It adds
                // IPI, ICMS ST, freight, insurance and other expenses, then subtracts the
                // discount; own ICMS, PIS and COFINS are not part of it. Example: Valor 1000.00,
                // IPI 50.00, ICMS ST 30.00, freight 20.00, insurance 0, other 0 and discount 10.00
                // give ValorAcrescimosEDescontos 90.00 and ValorLiquido 1090.00.
                itemDto.ValorAcrescimosEDescontos = itemDto.ValorIpi + itemDto.ValorIcmsSt + itemDto.ValorFrete + itemDto.ValorSeguro +
                                                    itemDto.ValorOutrasDespesas - itemDto.ValorDesconto;
                itemDto.ValorLiquido = itemDto.Valor + itemDto.ValorAcrescimosEDescontos;

                // The classification is computed from ValorLiquido, so it has to follow that sum.
                // A new ClassificacaoContabilFactory receives the company id and the item's net
                // amount.
                itemDto.ClassificacaoContabil = new ClassificacaoContabilFactory().CriaClassificacao(empresa.Id, itemDto.ValorLiquido);
            }

            // Withholdings are built after the items. An empty Itens list is put in place before
            // MergeRetencoes receives the names of the taxes with withholding.
            notaFiscalDeCompra.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO();
            notaFiscalDeCompra.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>();
            notaFiscalDeCompra.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                // When retTrib exists, its five amounts are written by name into the merged
                // entries. vIRRF goes into the entry named IRPJ, and vRetPIS, vRetCOFINS, vRetCSLL
                // and vRetPrev go into PIS, COFINS, CSLL and INSS. Each ExtraiRetencao result is
                // dereferenced at once, so a null result throws. Without retTrib, the entries keep
                // whatever MergeRetencoes gave them.
                notaFiscalDeCompra.ExtraiRetencao("IRPJ").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vIRRF);
                notaFiscalDeCompra.ExtraiRetencao("PIS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetPIS);
                notaFiscalDeCompra.ExtraiRetencao("COFINS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetCOFINS);
                notaFiscalDeCompra.ExtraiRetencao("CSLL").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetCSLL);
                notaFiscalDeCompra.ExtraiRetencao("INSS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetPrev);
            }

            // The 2.00 result is returned with ValorDoDesconto as the DTO holds it; no
            // reconciliation against vNF is done.
            return notaFiscalDeCompra;
        }

        /// <summary>
        /// Layout 3.10 conversion. It follows the 2.00 steps but reads dhEmi and takes the document
        /// model from ide.mod. For CST 10 and CST 70 it stores only the ST fields, and its IPI
        /// group uses the shared TIpi type.
        /// </summary>
        private NotaFiscalDeCompraDTO cria(nfe310.TNFeInfNFe nfe,
                                           EmpresaDTO empresa,
                                           ClienteFornecedorDTO fornecedor,
                                           IEnumerable<AnoAgricolaDTO> anosAgricolas,
                                           InscricaoEstadualDTO inscricaoEstadual)
        {
            // This is the same production-only rule as the 2.00 overload, compared against this
            // layout's own TAmb enum.
            if (nfe.ide.tpAmb != nfe310.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação!");

            bool notaEhDeEntrada = nfe.ide.tpNF == nfe310.TNFeInfNFeIdeTpNF.Item0;

            // DateTimeOffset.Parse throws FormatException on a malformed dhEmi before any DTO
            // exists. .Date leaves midnight of the written day, and the ano agrícola lookup and
            // the due-date fallback receive that value.
            DateTime dataDeEmissao = DateTimeOffset.Parse(nfe.ide.dhEmi).Date;

            // Same rule as in 2.00: only a single duplicata with dVenc supplies DataDeVencimento;
            // otherwise the emission date is used.
            int quantidadeDeParcelas = nfe.cobr?.dup?.Length ?? 0;

            var anoAgricola = anosAgricolas.FirstOrDefault(a => a.DataInicial <= dataDeEmissao &&
                                                                a.DataFinal >= dataDeEmissao);

            // Unlike 2.00, CodigoDocumentoFiscalIcms follows ide.mod: Item55 gives "55" and any
            // other model gives "65". The rest of the header, including the UF swap by direction
            // and the 44-character key cut from Id, is built as in the 2.00 overload.
            NotaFiscalDeCompraDTO notaFiscalDeCompra = new NotaFiscalDeCompraDTO
            {
                Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO
                {
                    CnpjCpf = empresa.CnpjCpf,
                    Id = empresa.Id,
                    NomeFantasia = empresa.Nome,
                    RazaoSocial = empresa.RazaoSocial,
                },
                TipoDeOperacao = notaEhDeEntrada ? "ENTRADA" : "SAÍDA",
                CodigoDocumentoFiscalIcms = nfe.ide.mod == nfe310.TMod.Item55 ? "55" : "65",
                DataDeEntrada = dataDeEntrada(dataDeEmissao),
                DataDeEmissao = dataDeEmissao,
                DataDeVencimento = quantidadeDeParcelas == 0 || quantidadeDeParcelas > 1 || nfe.cobr.dup[0].dVenc == null ? dataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc),
                NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF),
                SerieNotaFiscal = nfe.ide.serie,
                SiglaDoEstadoDeDestino = notaEhDeEntrada ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString(),
                IdFornecedor = fornecedor.Id,
                NomeDoFornecedor = fornecedor.Nome,
                NomeFantasiaDoFornecedor = fornecedor.NomeFantasia,
                CnpjCpfDoFornecedor = fornecedor.CpfCnpj,
                InscricaoEstadualDoFornecedor = fornecedor.InscricaoEstadual,
                SiglaDoEstadoDeOrigem = notaEhDeEntrada ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString(),
                ChaveDeAcesso = nfe.Id.Substring(3, 44),
                NaturezaDaOperacao = nfe.ide.natOp,
                InformacoesComplementares = nfe.infAdic?.infCpl,
                IdAnoAgricola = anoAgricola?.Id ?? 0,
                NomeDoAnoAgricola = anoAgricola?.AnoFormatado,
                IdInscricaoEstadual = inscricaoEstadual?.Id,
                NumeroDaInscricaoEstadual = inscricaoEstadual?.Numero,
                ModalidadeFrete = nfe.transp.modFrete.ToString().Right(1).ToInt(),
                NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(),
            };

            foreach (var item in nfe.det)
            {
                // CfopEntrada and CfopSaida are chosen by comparing the TipoDeOperacao text just
                // set on the header, so exactly one is filled and the other stays null. The
                // literals must match "ENTRADA" and "SAÍDA", accent included. Here CFOP is an
                // enum, and characters 4 to 7 of its name are parsed; a name such as Item5102
                // yields 5102.
                NotaFiscalDeCompraDTO.ItemDTO itemDto = new NotaFiscalDeCompraDTO.ItemDTO
                {
                    AbreviaturaDaUnidade = item.prod == null || item.prod.uCom == null ? string.Empty : item.prod.uCom.Trim().ToUpper(),
                    Especificacoes = item.prod.xProd,
                    Quantidade = Convert.ToDecimal(item.prod.qCom.Replace(".", ",")),
                    ValorUnitario = Math.Round(Convert.ToDecimal(item.prod.vUnCom.Replace(".", ",")), 4),
                    Valor = Convert.ToDecimal(item.prod.vProd.Replace(".", ",")),
                    ValorFrete = item.prod.vFrete == null ? decimal.Zero : Convert.ToDecimal(item.prod.vFrete.Replace(".", ",")),
                    ValorSeguro = item.prod.vSeg == null ? decimal.Zero : Convert.ToDecimal(item.prod.vSeg.Replace(".", ",")),
                    ValorOutrasDespesas = item.prod.vOutro == null ? decimal.Zero : Convert.ToDecimal(item.prod.vOutro.Replace(".", ",")),
                    ValorDesconto = item.prod.vDesc == null ? decimal.Zero : Convert.ToDecimal(item.prod.vDesc.Replace(".", ",")),
                    CfopEntrada = notaFiscalDeCompra.TipoDeOperacao == "ENTRADA" ? Convert.ToInt32(item.prod.CFOP.ToString().Substring(4, 4)) : ((int?)null),
                    CfopSaida = notaFiscalDeCompra.TipoDeOperacao == "SAÍDA" ? Convert.ToInt32(item.prod.CFOP.ToString().Substring(4, 4)) : ((int?)null),
                    GTINDoProduto = item.prod.cEAN,
                    CodigoNcmDoProduto = item.prod.NCM,
                    CodigoExcecaoIpiDoProduto = item.prod.EXTIPI,
                    CodigoDoProduto = item.prod.cProd,
                    Destino = "Consumo",
                };

                notaFiscalDeCompra.Itens.Add(itemDto);

                foreach (var imp in item.imposto.Items)
                {
                    if (imp.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imp as nfe310.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS00;

                            itemDto.OrigemMercadoria = icms00.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributadaIntegralmente00.Codigo;
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms00.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms00.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms00.vICMS);
                        }

                        // Unlike the 2.00 mapping, CST 10 in 3.10 stores only the ST rate, base
                        // and value, and ValorIcms is left as it was.
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS10;

                            itemDto.OrigemMercadoria = icms10.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.SubstituicaoTributaria10.Codigo;
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms10.pICMSST);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms10.vBCST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms10.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS20;

                            itemDto.OrigemMercadoria = icms20.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.BaseReduzida20.Codigo;
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms20.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms20.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms20.vICMS);
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS30;

                            itemDto.OrigemMercadoria = icms30.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.IsentaOuNaoTributadaST30.Codigo;
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms30.pICMSST);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms30.vBCST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms30.vICMSST);
                        }

                        // The ICMS40 group again resolves to 40, 41 or 50 from its CST element;
                        // other values leave CstIcmsOrigem unchanged.
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            var icms40 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS40;

                            itemDto.OrigemMercadoria = icms40.orig.ConvertToString();

                            switch (icms40.CST)
                            {
                                case nfe310.TNFeInfNFeDetImpostoICMSICMS40CST.Item40:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.Isenta40.Codigo;
                                    break;
                                case nfe310.TNFeInfNFeDetImpostoICMSICMS40CST.Item41:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.NaoTributada41.Codigo;
                                    break;
                                case nfe310.TNFeInfNFeDetImpostoICMSICMS40CST.Item50:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.Suspensao50.Codigo;
                                    break;
                            }
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            var icms51 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS51;

                            itemDto.OrigemMercadoria = icms51.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.Diferimento51.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            var icms60 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS60;

                            itemDto.OrigemMercadoria = icms60.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.CobradoAnteriormenteST60.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS70;

                            // In 3.10, CST 70 stores only the ST rate, base and value. The own
                            // ICMS fields of the group are not copied, unlike the 2.00 mapping.
                            itemDto.OrigemMercadoria = icms70.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.BaseReduzidaST70.Codigo;
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms70.pICMSST);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms70.vBCST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms70.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS90;

                            itemDto.OrigemMercadoria = icms90.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.Outras90.Codigo;
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms90.pICMS);
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms90.vBC);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms90.vICMS);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms90.vBCST);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms90.pICMSST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms90.vICMSST);
                        }

                        // ICMSPart keeps the 2.00 mapping here: own ICMS value and ST value, with
                        // no CST.
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSPart;

                            itemDto.OrigemMercadoria = icmsPart.orig.ConvertToString();
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icmsPart.vICMS);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmsPart.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            var icmsSt = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSST;

                            itemDto.OrigemMercadoria = icmsSt.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            var icmssn101 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN101;

                            itemDto.OrigemMercadoria = icmssn101.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            var icmssn102 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN102;

                            itemDto.OrigemMercadoria = icmssn102.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmssn201 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN201;

                            itemDto.OrigemMercadoria = icmssn201.orig.ConvertToString();
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn201.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmssn202 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN202;

                            itemDto.OrigemMercadoria = icmssn202.orig.ConvertToString();
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn202.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            var icmssn500 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN500;

                            itemDto.OrigemMercadoria = icmssn500.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmssn900 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN900;

                            itemDto.OrigemMercadoria = icmssn900.orig.ConvertToString();
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icmssn900.vICMS);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn900.vICMSST);
                        }
                    }

                    // From 3.10 on, the IPI group is the shared TIpi type, with IPITrib and IPINT
                    // inner types. ValorIpi is filled exactly as for 2.00.
                    if (imp.GetType() == typeof(nfe310.TIpi))
                    {
                        var ipi = imp as nfe310.TIpi;

                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPITrib))
                        {
                            var ipitrib = ipi.Item as nfe310.TIpiIPITrib;

                            itemDto.ValorIpi = MyString.ConvertToDecimal(ipitrib.vIPI);
                        }

                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPINT))
                        {
                            itemDto.ValorIpi = decimal.Zero;
                        }
                    }
                }

                // PIS handling matches the 2.00 overload apart from the nfe310 types, including
                // the Right(2) CST text and the parallel choice arrays in PISOutr and PISST.
                if (item.imposto.PIS != null)
                {
                    var pisGrupo = item.imposto.PIS;

                    if (pisGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISAliq))
                    {
                        var pisAliq = pisGrupo.Item as nfe310.TNFeInfNFeDetImpostoPISPISAliq;

                        itemDto.CstPis = pisAliq.CST.ToString().Right(2);
                        itemDto.ValorBcPis = MyString.ConvertToDecimal(pisAliq.vBC);
                        itemDto.AliquotaPis = MyString.ConvertToDecimal(pisAliq.pPIS);
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisAliq.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISQtde))
                    {
                        var pisQtde = pisGrupo.Item as nfe310.TNFeInfNFeDetImpostoPISPISQtde;

                        itemDto.CstPis = pisQtde.CST.ToString().Right(2);
                        itemDto.ValorBcPis = MyString.ConvertToDecimal(pisQtde.qBCProd);
                        itemDto.AliquotaPis = MyString.ConvertToDecimal(pisQtde.vAliqProd);
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisQtde.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISNT))
                    {
                        var pisNt = pisGrupo.Item as nfe310.TNFeInfNFeDetImpostoPISPISNT;

                        itemDto.CstPis = pisNt.CST.ToString().Right(2);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISOutr))
                    {
                        var pisOutr = pisGrupo.Item as nfe310.TNFeInfNFeDetImpostoPISPISOutr;

                        itemDto.CstPis = pisOutr.CST.ToString().Right(2);

                        for (int i = 0; i < pisOutr.ItemsElementName.Length; i++)
                        {
                            switch (pisOutr.ItemsElementName[i])
                            {
                                case nfe310.ItemsChoiceType1.pPIS: itemDto.AliquotaPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe310.ItemsChoiceType1.qBCProd: itemDto.ValorBcPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe310.ItemsChoiceType1.vAliqProd: itemDto.AliquotaPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe310.ItemsChoiceType1.vBC: itemDto.ValorBcPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                            }
                        }

                        itemDto.ValorPis = MyString.ConvertToDecimal(pisOutr.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISST))
                    {
                        var pisSt = pisGrupo.Item as nfe310.TNFeInfNFeDetImpostoPISST;

                        for (int i = 0; i < pisSt.ItemsElementName.Length; i++)
                        {
                            switch (pisSt.ItemsElementName[i])
                            {
                                case nfe310.ItemsChoiceType2.pPIS: itemDto.AliquotaPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe310.ItemsChoiceType2.qBCProd: itemDto.ValorBcPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe310.ItemsChoiceType2.vAliqProd: itemDto.AliquotaPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe310.ItemsChoiceType2.vBC: itemDto.ValorBcPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                            }
                        }

                        itemDto.ValorPisSt = MyString.ConvertToDecimal(pisSt.vPIS);
                    }
                }

                // COFINS again mirrors PIS, writing to the Cofins fields with the nfe310 types.
                if (item.imposto.COFINS != null)
                {
                    var cofinsGrupo = item.imposto.COFINS;

                    if (cofinsGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
                    {
                        var cofinsAliq = cofinsGrupo.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSAliq;

                        itemDto.CstCofins = cofinsAliq.CST.ToString().Right(2);
                        itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsAliq.vBC);
                        itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsAliq.pCOFINS);
                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsAliq.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSQtde))
                    {
                        var cofinsQtde = cofinsGrupo.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSQtde;

                        itemDto.CstCofins = cofinsQtde.CST.ToString().Right(2);
                        itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsQtde.qBCProd);
                        itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsQtde.vAliqProd);
                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsQtde.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSNT))
                    {
                        var cofinsNt = cofinsGrupo.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSNT;

                        itemDto.CstCofins = cofinsNt.CST.ToString().Right(2);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSOutr))
                    {
                        var cofinsOutr = cofinsGrupo.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSOutr;

                        itemDto.CstCofins = cofinsOutr.CST.ToString().Right(2);

                        for (int i = 0; i < cofinsOutr.ItemsElementName.Length; i++)
                        {
                            switch (cofinsOutr.ItemsElementName[i])
                            {
                                case nfe310.ItemsChoiceType3.pCOFINS: itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe310.ItemsChoiceType3.qBCProd: itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe310.ItemsChoiceType3.vAliqProd: itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe310.ItemsChoiceType3.vBC: itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                            }
                        }

                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsOutr.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSST))
                    {
                        var cofinsSt = cofinsGrupo.Item as nfe310.TNFeInfNFeDetImpostoCOFINSST;

                        for (int i = 0; i < cofinsSt.ItemsElementName.Length; i++)
                        {
                            switch (cofinsSt.ItemsElementName[i])
                            {
                                case nfe310.ItemsChoiceType4.pCOFINS: itemDto.AliquotaCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe310.ItemsChoiceType4.qBCProd: itemDto.ValorBcCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe310.ItemsChoiceType4.vAliqProd: itemDto.AliquotaCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe310.ItemsChoiceType4.vBC: itemDto.ValorBcCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                            }
                        }

                        itemDto.ValorCofinsSt = MyString.ConvertToDecimal(cofinsSt.vCOFINS);
                    }
                }

                // Same formula as in 2.00, computed after every tax block of the item;
                // ValorLiquido then drives the accounting classification on the next line.
                itemDto.ValorAcrescimosEDescontos = itemDto.ValorIpi + itemDto.ValorIcmsSt + itemDto.ValorFrete + itemDto.ValorSeguro +
                                                    itemDto.ValorOutrasDespesas - itemDto.ValorDesconto;
                itemDto.ValorLiquido = itemDto.Valor + itemDto.ValorAcrescimosEDescontos;

                itemDto.ClassificacaoContabil = new ClassificacaoContabilFactory().CriaClassificacao(empresa.Id, itemDto.ValorLiquido);
            }

            // Withholdings are prepared and filled as in 2.00, and 3.10 likewise returns without
            // any ValorDoDesconto adjustment.
            notaFiscalDeCompra.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO();
            notaFiscalDeCompra.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>();
            notaFiscalDeCompra.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                notaFiscalDeCompra.ExtraiRetencao("IRPJ").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vIRRF);
                notaFiscalDeCompra.ExtraiRetencao("PIS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetPIS);
                notaFiscalDeCompra.ExtraiRetencao("COFINS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetCOFINS);
                notaFiscalDeCompra.ExtraiRetencao("CSLL").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetCSLL);
                notaFiscalDeCompra.ExtraiRetencao("INSS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetPrev);
            }

            return notaFiscalDeCompra;
        }

        /// <summary>
        /// Layout 4.00 conversion. Compared with 3.10, it accepts a null imposto.Items and reads
        /// CFOP as a string. It also copies CEST and recognises the monophasic ICMS groups 02, 15,
        /// 53 and 61. It maps ICMSPart through its own base, rate and value, and it finally
        /// reconciles the item net totals with vNF in ValorDoDesconto.
        /// </summary>
        private NotaFiscalDeCompraDTO cria(nfe400.TNFeInfNFe nfe,
                                           EmpresaDTO empresa,
                                           ClienteFornecedorDTO fornecedor,
                                           IEnumerable<AnoAgricolaDTO> anosAgricolas,
                                           InscricaoEstadualDTO inscricaoEstadual)
        {
            if (nfe.ide.tpAmb != nfe400.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação!");

            // This is the same direction flag as in the other layouts; below, it picks CfopEntrada
            // or CfopSaida again through the TipoDeOperacao text.
            bool notaEhDeEntrada = nfe.ide.tpNF == nfe400.TNFeInfNFeIdeTpNF.Item0;

            // A null dhEmi makes DateTimeOffset.Parse throw ArgumentNullException, so the
            // conversion depends on this field being present.
            DateTime dataDeEmissao = DateTimeOffset.Parse(nfe.ide.dhEmi).Date;

            int quantidadeDeParcelas = nfe.cobr?.dup?.Length ?? 0;

            var anoAgricola = anosAgricolas.FirstOrDefault(a => a.DataInicial <= dataDeEmissao &&
                                                                a.DataFinal >= dataDeEmissao);

            // The header is built as in 3.10. ValorDoDesconto is not set here; it is adjusted only
            // after the items and withholdings are in place.
            NotaFiscalDeCompraDTO notaFiscalDeCompra = new NotaFiscalDeCompraDTO
            {
                Empresa = new NotaFiscalDeCompraDTO.EmpresaDTO
                {
                    CnpjCpf = empresa.CnpjCpf,
                    Id = empresa.Id,
                    NomeFantasia = empresa.Nome,
                    RazaoSocial = empresa.RazaoSocial,
                },
                TipoDeOperacao = notaEhDeEntrada ? "ENTRADA" : "SAÍDA",
                CodigoDocumentoFiscalIcms = nfe.ide.mod == nfe400.TMod.Item55 ? "55" : "65",
                DataDeEntrada = dataDeEntrada(dataDeEmissao),
                DataDeEmissao = dataDeEmissao,
                DataDeVencimento = quantidadeDeParcelas == 0 || quantidadeDeParcelas > 1 || nfe.cobr.dup[0].dVenc == null ? dataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc),
                NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF),
                SerieNotaFiscal = nfe.ide.serie,
                SiglaDoEstadoDeDestino = notaEhDeEntrada ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString(),
                IdFornecedor = fornecedor.Id,
                NomeDoFornecedor = fornecedor.Nome,
                NomeFantasiaDoFornecedor = fornecedor.NomeFantasia,
                CnpjCpfDoFornecedor = fornecedor.CpfCnpj,
                InscricaoEstadualDoFornecedor = fornecedor.InscricaoEstadual,
                SiglaDoEstadoDeOrigem = notaEhDeEntrada ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString(),
                ChaveDeAcesso = nfe.Id.Substring(3, 44),
                NaturezaDaOperacao = nfe.ide.natOp,
                InformacoesComplementares = nfe.infAdic?.infCpl,
                IdAnoAgricola = anoAgricola?.Id ?? 0,
                NomeDoAnoAgricola = anoAgricola?.AnoFormatado,
                IdInscricaoEstadual = inscricaoEstadual?.Id,
                NumeroDaInscricaoEstadual = inscricaoEstadual?.Numero,
                ModalidadeFrete = nfe.transp.modFrete.ToString().Right(1).ToInt(),
                NotasReferenciadas = new List<NotaFiscalDeCompraDTO.NotaReferenciadaDTO>(),
                Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.ItemDTO>(),
            };

            foreach (var item in nfe.det)
            {
                // In 4.00, CFOP is a string, so its first four characters are parsed directly:
                // "5102" gives 5102. A CFOP shorter than four characters throws
                // ArgumentOutOfRangeException. Cest is copied only in this layout.
                NotaFiscalDeCompraDTO.ItemDTO itemDto = new NotaFiscalDeCompraDTO.ItemDTO
                {
                    AbreviaturaDaUnidade = item.prod == null || item.prod.uCom == null ? string.Empty : item.prod.uCom.Trim().ToUpper(),
                    Especificacoes = item.prod.xProd,
                    Quantidade = Convert.ToDecimal(item.prod.qCom.Replace(".", ",")),
                    ValorUnitario = Math.Round(Convert.ToDecimal(item.prod.vUnCom.Replace(".", ",")), 4),
                    Valor = Convert.ToDecimal(item.prod.vProd.Replace(".", ",")),
                    ValorFrete = item.prod.vFrete == null ? decimal.Zero : Convert.ToDecimal(item.prod.vFrete.Replace(".", ",")),
                    ValorSeguro = item.prod.vSeg == null ? decimal.Zero : Convert.ToDecimal(item.prod.vSeg.Replace(".", ",")),
                    ValorOutrasDespesas = item.prod.vOutro == null ? decimal.Zero : Convert.ToDecimal(item.prod.vOutro.Replace(".", ",")),
                    ValorDesconto = item.prod.vDesc == null ? decimal.Zero : Convert.ToDecimal(item.prod.vDesc.Replace(".", ",")),
                    CfopEntrada = notaFiscalDeCompra.TipoDeOperacao == "ENTRADA" ? Convert.ToInt32(item.prod.CFOP.Substring(0, 4)) : ((int?)null),
                    CfopSaida = notaFiscalDeCompra.TipoDeOperacao == "SAÍDA" ? Convert.ToInt32(item.prod.CFOP.Substring(0, 4)) : ((int?)null),
                    GTINDoProduto = item.prod.cEAN,
                    CodigoNcmDoProduto = item.prod.NCM,
                    CodigoExcecaoIpiDoProduto = item.prod.EXTIPI,
                    CodigoDoProduto = item.prod.cProd,
                    Cest = item.prod.CEST,
                    Destino = "Consumo",
                };

                notaFiscalDeCompra.Itens.Add(itemDto);

                // When imposto.Items is null, the empty-array fallback makes the loop run zero
                // times. ICMS and IPI fields then keep their starting values, while PIS and COFINS
                // below are still read.
                foreach (var imp in item.imposto.Items ?? new object[0])
                {
                    if (imp.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imp as nfe400.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS00;

                            itemDto.OrigemMercadoria = icms00.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributadaIntegralmente00.Codigo;
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms00.vBC);
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms00.pICMS);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms00.vICMS);
                        }

                        // CST 02 here, and 15, 53 and 61 below, exist only in this layout. Each
                        // maps to its TributacaoMonofasica code in CstIcmsVO and stores only
                        // origin and CST, with no amounts.
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS02))
                        {
                            var icms02 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS02;

                            itemDto.OrigemMercadoria = icms02.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributacaoMonofasica02.Codigo;
                        }

                        // As in 3.10, CST 10 stores only the ST base, rate and value.
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS10;

                            itemDto.OrigemMercadoria = icms10.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.SubstituicaoTributaria10.Codigo;
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms10.vBCST);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms10.pICMSST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms10.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS15))
                        {
                            var icms15 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS15;

                            itemDto.OrigemMercadoria = icms15.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributacaoMonofasica15.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS20;

                            itemDto.OrigemMercadoria = icms20.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.BaseReduzida20.Codigo;
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms20.vBC);
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms20.pICMS);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms20.vICMS);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS30;

                            itemDto.OrigemMercadoria = icms30.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.IsentaOuNaoTributadaST30.Codigo;
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms30.vBCST);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms30.pICMSST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms30.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            var icms40 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS40;

                            itemDto.OrigemMercadoria = icms40.orig.ConvertToString();

                            switch (icms40.CST)
                            {
                                case nfe400.TNFeInfNFeDetImpostoICMSICMS40CST.Item40:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.Isenta40.Codigo;
                                    break;
                                case nfe400.TNFeInfNFeDetImpostoICMSICMS40CST.Item41:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.NaoTributada41.Codigo;
                                    break;
                                case nfe400.TNFeInfNFeDetImpostoICMSICMS40CST.Item50:
                                    itemDto.CstIcmsOrigem = CstIcmsVO.Suspensao50.Codigo;
                                    break;
                            }
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            var icms51 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS51;

                            itemDto.OrigemMercadoria = icms51.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.Diferimento51.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS53))
                        {
                            var icms53 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS53;

                            itemDto.OrigemMercadoria = icms53.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributacaoMonofasica53.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            var icms60 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS60;

                            itemDto.OrigemMercadoria = icms60.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.CobradoAnteriormenteST60.Codigo;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS61))
                        {
                            var icms61 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS61;

                            itemDto.OrigemMercadoria = icms61.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.TributacaoMonofasica61.Codigo;
                        }

                        // CST 70 follows the 3.10 mapping here: ST base, rate and value only.
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS70;

                            itemDto.OrigemMercadoria = icms70.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.BaseReduzidaST70.Codigo;
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms70.vBCST);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms70.pICMSST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms70.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS90;

                            itemDto.OrigemMercadoria = icms90.orig.ConvertToString();
                            itemDto.CstIcmsOrigem = CstIcmsVO.Outras90.Codigo;
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icms90.vBC);
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icms90.pICMS);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icms90.vICMS);
                            itemDto.ValorBcIcmsSt = MyString.ConvertToDecimal(icms90.vBCST);
                            itemDto.AliquotaIcmsSt = MyString.ConvertToDecimal(icms90.pICMSST);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icms90.vICMSST);
                        }

                        // In 4.00, ICMSPart stores the own ICMS base, rate and value instead of
                        // the own and ST values used for the older layouts; it still sets no CST.
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSPart;

                            itemDto.OrigemMercadoria = icmsPart.orig.ConvertToString();
                            itemDto.ValorBcIcms = MyString.ConvertToDecimal(icmsPart.vBC);
                            itemDto.AliquotaIcms = MyString.ConvertToDecimal(icmsPart.pICMS);
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icmsPart.vICMS);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            var icmsSt = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSST;

                            itemDto.OrigemMercadoria = icmsSt.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            var icmssn101 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN101;

                            itemDto.OrigemMercadoria = icmssn101.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            var icmssn102 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN102;

                            itemDto.OrigemMercadoria = icmssn102.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmssn201 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN201;

                            itemDto.OrigemMercadoria = icmssn201.orig.ConvertToString();
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn201.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmssn202 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN202;

                            itemDto.OrigemMercadoria = icmssn202.orig.ConvertToString();
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn202.vICMSST);
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            var icmssn500 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN500;

                            itemDto.OrigemMercadoria = icmssn500.orig.ConvertToString();
                            itemDto.ValorIcms = decimal.Zero;
                        }

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmssn900 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN900;

                            itemDto.OrigemMercadoria = icmssn900.orig.ConvertToString();
                            itemDto.ValorIcms = MyString.ConvertToDecimal(icmssn900.vICMS);
                            itemDto.ValorIcmsSt = MyString.ConvertToDecimal(icmssn900.vICMSST);
                        }
                    }

                    if (imp.GetType() == typeof(nfe400.TIpi))
                    {
                        var ipi = imp as nfe400.TIpi;

                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPITrib))
                        {
                            var ipitrib = ipi.Item as nfe400.TIpiIPITrib;

                            itemDto.ValorIpi = MyString.ConvertToDecimal(ipitrib.vIPI);
                        }

                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPINT))
                        {
                            itemDto.ValorIpi = decimal.Zero;
                        }
                    }
                }

                // PIS and COFINS follow the same rules as in the older layouts, and these blocks
                // are reached even when imposto.Items was null.
                if (item.imposto.PIS != null)
                {
                    var pisGrupo = item.imposto.PIS;

                    if (pisGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISAliq))
                    {
                        var pisAliq = pisGrupo.Item as nfe400.TNFeInfNFeDetImpostoPISPISAliq;

                        itemDto.CstPis = pisAliq.CST.ToString().Right(2);
                        itemDto.ValorBcPis = MyString.ConvertToDecimal(pisAliq.vBC);
                        itemDto.AliquotaPis = MyString.ConvertToDecimal(pisAliq.pPIS);
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisAliq.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISQtde))
                    {
                        var pisQtde = pisGrupo.Item as nfe400.TNFeInfNFeDetImpostoPISPISQtde;

                        itemDto.CstPis = pisQtde.CST.ToString().Right(2);
                        itemDto.ValorBcPis = MyString.ConvertToDecimal(pisQtde.qBCProd);
                        itemDto.AliquotaPis = MyString.ConvertToDecimal(pisQtde.vAliqProd);
                        itemDto.ValorPis = MyString.ConvertToDecimal(pisQtde.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISNT))
                    {
                        var pisNt = pisGrupo.Item as nfe400.TNFeInfNFeDetImpostoPISPISNT;

                        itemDto.CstPis = pisNt.CST.ToString().Right(2);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISOutr))
                    {
                        var pisOutr = pisGrupo.Item as nfe400.TNFeInfNFeDetImpostoPISPISOutr;

                        itemDto.CstPis = pisOutr.CST.ToString().Right(2);

                        for (int i = 0; i < pisOutr.ItemsElementName.Length; i++)
                        {
                            switch (pisOutr.ItemsElementName[i])
                            {
                                case nfe400.ItemsChoiceType1.pPIS: itemDto.AliquotaPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe400.ItemsChoiceType1.qBCProd: itemDto.ValorBcPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe400.ItemsChoiceType1.vAliqProd: itemDto.AliquotaPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                                case nfe400.ItemsChoiceType1.vBC: itemDto.ValorBcPis = MyString.ConvertToDecimal(pisOutr.Items[i]); break;
                            }
                        }

                        itemDto.ValorPis = MyString.ConvertToDecimal(pisOutr.vPIS);
                    }

                    if (pisGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISST))
                    {
                        var pisSt = pisGrupo.Item as nfe400.TNFeInfNFeDetImpostoPISST;

                        for (int i = 0; i < pisSt.ItemsElementName.Length; i++)
                        {
                            switch (pisSt.ItemsElementName[i])
                            {
                                case nfe400.ItemsChoiceType2.pPIS: itemDto.AliquotaPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe400.ItemsChoiceType2.qBCProd: itemDto.ValorBcPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe400.ItemsChoiceType2.vAliqProd: itemDto.AliquotaPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                                case nfe400.ItemsChoiceType2.vBC: itemDto.ValorBcPisSt = MyString.ConvertToDecimal(pisSt.Items[i]); break;
                            }
                        }

                        itemDto.ValorPisSt = MyString.ConvertToDecimal(pisSt.vPIS);
                    }
                }

                if (item.imposto.COFINS != null)
                {
                    var cofinsGrupo = item.imposto.COFINS;

                    if (cofinsGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
                    {
                        var cofinsAliq = cofinsGrupo.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSAliq;

                        itemDto.CstCofins = cofinsAliq.CST.ToString().Right(2);
                        itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsAliq.vBC);
                        itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsAliq.pCOFINS);
                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsAliq.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSQtde))
                    {
                        var cofinsQtde = cofinsGrupo.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSQtde;

                        itemDto.CstCofins = cofinsQtde.CST.ToString().Right(2);
                        itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsQtde.qBCProd);
                        itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsQtde.vAliqProd);
                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsQtde.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSNT))
                    {
                        var cofinsNt = cofinsGrupo.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSNT;

                        itemDto.CstCofins = cofinsNt.CST.ToString().Right(2);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSOutr))
                    {
                        var cofinsOutr = cofinsGrupo.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSOutr;

                        itemDto.CstCofins = cofinsOutr.CST.ToString().Right(2);

                        for (int i = 0; i < cofinsOutr.ItemsElementName.Length; i++)
                        {
                            switch (cofinsOutr.ItemsElementName[i])
                            {
                                case nfe400.ItemsChoiceType3.pCOFINS: itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe400.ItemsChoiceType3.qBCProd: itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe400.ItemsChoiceType3.vAliqProd: itemDto.AliquotaCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                                case nfe400.ItemsChoiceType3.vBC: itemDto.ValorBcCofins = MyString.ConvertToDecimal(cofinsOutr.Items[i]); break;
                            }
                        }

                        itemDto.ValorCofins = MyString.ConvertToDecimal(cofinsOutr.vCOFINS);
                    }

                    if (cofinsGrupo.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSST))
                    {
                        var cofinsSt = cofinsGrupo.Item as nfe400.TNFeInfNFeDetImpostoCOFINSST;

                        for (int i = 0; i < cofinsSt.ItemsElementName.Length; i++)
                        {
                            switch (cofinsSt.ItemsElementName[i])
                            {
                                case nfe400.ItemsChoiceType4.pCOFINS: itemDto.AliquotaCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe400.ItemsChoiceType4.qBCProd: itemDto.ValorBcCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe400.ItemsChoiceType4.vAliqProd: itemDto.AliquotaCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                                case nfe400.ItemsChoiceType4.vBC: itemDto.ValorBcCofinsSt = MyString.ConvertToDecimal(cofinsSt.Items[i]); break;
                            }
                        }

                        itemDto.ValorCofinsSt = MyString.ConvertToDecimal(cofinsSt.vCOFINS);
                    }
                }

                // Same net-value formula as the other layouts. These ValorLiquido values are
                // summed after the loop for the vNF reconciliation.
                itemDto.ValorAcrescimosEDescontos = itemDto.ValorIpi + itemDto.ValorIcmsSt + itemDto.ValorFrete + itemDto.ValorSeguro +
                                                    itemDto.ValorOutrasDespesas - itemDto.ValorDesconto;
                itemDto.ValorLiquido = itemDto.Valor + itemDto.ValorAcrescimosEDescontos;

                itemDto.ClassificacaoContabil = new ClassificacaoContabilFactory().CriaClassificacao(empresa.Id, itemDto.ValorLiquido);
            }

            // Withholdings work as in the other overloads. This runs before the reconciliation,
            // which reads only the items and vNF.
            notaFiscalDeCompra.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostosDTO();
            notaFiscalDeCompra.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.RetencaoDTO>();
            notaFiscalDeCompra.MergeRetencoes(Constants.Constants.NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                notaFiscalDeCompra.ExtraiRetencao("IRPJ").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vIRRF);
                notaFiscalDeCompra.ExtraiRetencao("PIS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetPIS);
                notaFiscalDeCompra.ExtraiRetencao("COFINS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetCOFINS);
                notaFiscalDeCompra.ExtraiRetencao("CSLL").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetCSLL);
                notaFiscalDeCompra.ExtraiRetencao("INSS").Valor = MyString.ConvertToDecimal(nfe.total.retTrib.vRetPrev);
            }

            // Reconciles the note total: the sum of the items' ValorLiquido minus vNF is added to
            // ValorDoDesconto. Example: items summing to 1090.00 with vNF 1080.00 add 10.00, and
            // items equal to vNF add zero. If vNF exceeds the sum, the difference is negative and
            // lowers ValorDoDesconto. The += builds on whatever value the DTO already holds.
            decimal somaValorLiquidoItens = notaFiscalDeCompra.Itens.Sum(i => i.ValorLiquido);
            // vNF gets the same dot-to-comma rewrite as the item values, so it carries the same
            // comma-decimal culture expectation; a null ICMSTot or vNF throws here.
            decimal valorDaNota = Convert.ToDecimal(nfe.total.ICMSTot.vNF.Replace(".", ","));
            decimal valorDoDesconto = somaValorLiquidoItens - valorDaNota;

            notaFiscalDeCompra.ValorDoDesconto += valorDoDesconto;

            return notaFiscalDeCompra;
        }

        /// <summary>
        /// Returns the entry date chosen by the preference named
        /// NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada, with the system parameter cache's
        /// PadraoParaDataDeEntrada passed as the second argument. "Data corrente" gives
        /// DateTime.Today, local midnight, and "Data de emissão" returns the date passed in. The
        /// match is exact and case-sensitive; any other value yields DateTime.MinValue. Each
        /// overload calls it once, while building the header.
        /// </summary>
        private DateTime dataDeEntrada(DateTime dataDeEmissao)
        {
            switch (Login.GetPreferencia("NotasFiscaisDeFornecedoresPadraoParaDataDeEntrada", Facilities.Caches.Cache.ParametroDeSistemaCache.PadraoParaDataDeEntrada))
            {
                case "Data corrente":
                    return DateTime.Today;
                case "Data de emissão":
                    return dataDeEmissao;
                default:
                    return DateTime.MinValue;
            }
        }
    }
}
