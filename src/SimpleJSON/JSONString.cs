/*
 * Holds a JSON string value and writes it either as quoted, escaped text or as a String tag byte
 * followed by the string.
 */
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('\"').Append(Escape(m_Data)).Append('\"');
        }

        public override void SerializeBinary(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.String);
            // BinaryWriter puts the string's length before it, so a reader knows where it ends.
            aWriter.Write(m_Data);
        }
    }
}
