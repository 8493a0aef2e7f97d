/*
 * Implements the JSON object node, with members kept in a string-keyed dictionary and null values
 * stored as the shared JSONNull node. Members can be reached by key or by position, and the
 * position follows the dictionary's enumeration order. The node writes itself as text into a
 * StringBuilder or as tagged binary through a BinaryWriter. The static JSON class only forwards
 * parsing to JSONNode.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        
		/// <summary>
		/// When set, WriteToStringBuilder switches this object and everything below it to compact
		/// mode.
		/// </summary>
		private bool inline = false;
        public override bool Inline
        {
            get { return inline; }
            set { inline = value; }
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
        public override bool IsObject { get { return true; } }
        
        public override Enumerator GetEnumerator() { return new Enumerator(m_Dict.GetEnumerator()); }


        public override JSONNode this[string aKey]
        { 
            // A missing key yields a JSONLazyCreator tied to this object and key instead of null,
            // and this getter adds nothing to m_Dict.
            get {
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set {
                if (value == null)
                    value = JSONNull.CreateOrGet();
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }
        
        public override JSONNode this[int aIndex] 
        { 
            get {
                // Positions index the dictionary's enumeration, and ElementAt walks it from the
                // start on each call. Out-of-range positions read as null and are ignored on set.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set {
                if (value == null)
                    value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }

        }
        
        public override int Count 
        { 
            get { return m_Dict.Count; } 
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = JSONNull.CreateOrGet();

            // A null or empty key gets a new Guid string as its key, so keyless items are kept as
            // separate members. A repeated key replaces the old value.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }
        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }
        
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }
        
        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // The first entry whose value compares equal with == is removed. First throws when
                // no value matches, and the catch turns that into a null return.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;	
            }
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('{');
            bool first = true;
            if (inline)
                aMode = JSONTextMode.Compact;
            foreach (KeyValuePair<string, JSONNode> k in m_Dict)
            {
                if (!first)
                    aSB.Append(',');
                first = false;
                // In Indent mode each member starts on a new line indented by aIndent +
                // aIndentInc. For example, with aIndent 0 and aIndentInc 2 the members start at
                // column 2, their nested members at column 4, and the closing brace returns to
                // column 0.
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine();
                if (aMode == JSONTextMode.Indent)
                    aSB.Append(' ', aIndent + aIndentInc);
                aSB.Append('\"').Append(Escape(k.Key)).Append('\"');
                // Every mode except Compact puts spaces around the colon.
                if (aMode == JSONTextMode.Compact)
                    aSB.Append(':');
                else
                    aSB.Append(" : ");
                k.Value.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append('}');
        }

        public override void SerializeBinary(BinaryWriter aWriter)
        {
            // Layout is the Object tag byte and the member count as Int32, then for each member
            // the key as a length-prefixed BinaryWriter string followed by the child's own
            // serialization.
            aWriter.Write((byte)JSONBinaryTag.Object);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].SerializeBinary(aWriter);
            }
        }
    }	

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
