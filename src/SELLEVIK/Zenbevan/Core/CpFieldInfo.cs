/*
 * Declares a per-field record holding an order, the reflected FieldInfo and a name, plus a
 * dictionary type that maps each Type to its serialization info.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

namespace SELLEVIK.Zenbevan.Core
{
    internal class CpFieldInfo
    {
        public int Order;
        public FieldInfo FieldInfo;
        public string Name = string.Empty;
    }

    internal class CpAnalyzedTable : Dictionary<Type, CpSerializeInfo>
    {
        public CpAnalyzedTable(int capacity)
            : base(capacity)
        {
        }
    }
}
