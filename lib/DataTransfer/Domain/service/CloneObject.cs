/*
 * Deep-copies an object graph through reflection, copying every public and private instance field
 * on each type up the base chain. A dictionary keyed by reference maps each original to its copy,
 * so shared references stay shared and cycles end. Primitives, enums, strings, common value types,
 * reflection objects, delegates and pointers are returned as they are, and delegate fields in
 * copied objects are set to null. The ref overload writes into an existing instance when the
 * runtime types match, and otherwise replaces it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Domain.service
{
    public static class CloneObject<T>
    {
        /// <summary>
        /// DeclaredOnly, combined with the loops over BaseType, visits each field once, on the type
        /// that declares it, including private fields of base types.
        /// </summary>
        private const BindingFlags Campos = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Clone(T origem)
        {
            return (T)copia(origem, new Dictionary<object, object>(new ComparadorDeReferencia()));
        }

        public static void Clone(T origem, ref T destino)
        {
            // For null on either side, value types, or a destino of a different runtime type, the
            // method simply assigns a fresh clone to the ref.
            if (origem == null || destino == null || typeof(T).IsValueType || origem.GetType() != destino.GetType())
            {
                destino = Clone(origem);
                return;
            }
            // Cloning first keeps destino from sharing references with origem. The loop skips
            // delegates, so destino keeps its own delegate fields.
            object copiaDaOrigem = Clone(origem);
            for (var tipo = origem.GetType(); tipo != null; tipo = tipo.BaseType)
                foreach (var campo in tipo.GetFields(Campos))
                    if (!typeof(Delegate).IsAssignableFrom(campo.FieldType))
                        campo.SetValue(destino, campo.GetValue(copiaDaOrigem));
        }

        private static object copia(object origem, Dictionary<object, object> copiados)
        {
            if (origem == null) return null;
            var tipo = origem.GetType();
            // These values are returned as they are rather than copied.
            if (tipo.IsPrimitive || tipo.IsEnum || origem is string || origem is decimal || origem is DateTime || origem is DateTimeOffset || origem is TimeSpan || origem is Guid
                || origem is System.Type || origem is MemberInfo || origem is Delegate || origem is Pointer)
                return origem;
            // A second visit to the same object returns the copy already made, which keeps
            // self-referencing graphs finite.
            if (copiados.TryGetValue(origem, out var existente)) return existente;
            if (origem is Array array)
            {
                // Array.Clone makes a shallow copy, which is already a full copy when the elements
                // are primitive.
                var novoArray = (Array)array.Clone();
                // The new array is registered before its elements are copied, so an array that
                // contains itself maps to the new array.
                copiados[origem] = novoArray;
                if (!tipo.GetElementType().IsPrimitive)
                {
                    // Holds the current position in every dimension and is filled in by
                    // copiaElementos as it recurses.
                    var indices = new int[array.Rank];
                    copiaElementos(array, novoArray, 0, indices, copiados);
                }
                return novoArray;
            }
            // The copy is created without running any constructor, so only field values carry over
            // and constructor side effects do not.
            var nova = FormatterServices.GetUninitializedObject(tipo);
            // Registered before its fields are filled, so fields that point back to origem resolve
            // to nova.
            copiados[origem] = nova;
            for (var t = tipo; t != null; t = t.BaseType)
                foreach (var campo in t.GetFields(Campos))
                    campo.SetValue(nova, typeof(Delegate).IsAssignableFrom(campo.FieldType) ? null : copia(campo.GetValue(origem), copiados));
            return nova;
        }

        private static void copiaElementos(Array origem, Array destino, int dimensao, int[] indices, Dictionary<object, object> copiados)
        {
            // Walks each dimension from its lower bound, so arrays with non-zero bounds copy
            // correctly. The last dimension varies fastest: a 2x3 array goes [0,0], [0,1], [0,2],
            // [1,0], and so on.
            for (var i = origem.GetLowerBound(dimensao); i <= origem.GetUpperBound(dimensao); i++)
            {
                indices[dimensao] = i;
                if (dimensao < origem.Rank - 1)
                    copiaElementos(origem, destino, dimensao + 1, indices, copiados);
                else
                    destino.SetValue(copia(origem.GetValue(indices), copiados), indices);
            }
        }

        /// <summary>
        /// Compares by reference and by the runtime identity hash, so objects that override Equals
        /// or GetHashCode are still kept apart.
        /// </summary>
        private class ComparadorDeReferencia : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
