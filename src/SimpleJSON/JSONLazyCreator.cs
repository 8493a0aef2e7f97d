using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Stands for a member that does not exist yet, returned when reading a missing key. Reading
    /// through it finds nothing; the first write through it creates a JSONObject, stores it in the
    /// owner under the key, and writes into that object. Written as text it is null.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONObject m_Created;

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        public override JSONNode this[string aKey]
        {
            get { return m_Created != null ? m_Created[aKey] : new JSONLazyCreator(this, aKey); }
            set { Create()[aKey] = value; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            Create().Add(aKey, aItem);
        }

        private JSONObject Create()
        {
            if (m_Created == null)
            {
                m_Created = new JSONObject();
                m_Node[m_Key] = m_Created;
            }
            return m_Created;
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append("null");
        }

        public override void SerializeBinary(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Null);
        }
    }
}
