/*
 * Converts an enum value to the text given by its XmlEnum attribute, for example TAmb.Item2 to 2.
 * When there is no attribute or no matching field, it falls back to ToString.
 */
using System;
using System.Xml.Serialization;

namespace Infra.NFe
{
    public static class NFeExtensions
    {
        public static string ConvertToString(this Enum valor)
        {
            var campo = valor.GetType().GetField(valor.ToString());
            var atributo = campo == null ? null : (XmlEnumAttribute)Attribute.GetCustomAttribute(campo, typeof(XmlEnumAttribute));
            return atributo?.Name ?? valor.ToString();
        }
    }
}
