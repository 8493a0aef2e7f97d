/*
 * Boolean leaf node that keeps the JSONNode defaults for members and writes itself as the bare
 * literal true or false.
 */
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(m_Data ? "true" : "false");
        }

        public override void SerializeBinary(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Boolean);
            // BinaryWriter stores a bool as one byte, so with its tag this node takes two bytes.
            aWriter.Write(m_Data);
        }
    }
}
