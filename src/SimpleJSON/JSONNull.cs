/*
 * Writes JSON null as the text null and, in binary, as a lone tag byte with nothing after it, so a
 * reader needs no payload; CreateOrGet hands every caller the same object.
 */
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// JSON null. It holds nothing, so one shared instance serves every use.
    /// </summary>
    public class JSONNull : JSONNode
    {
        private static readonly JSONNull instance = new JSONNull();

        /// <summary>
        /// Private, so CreateOrGet is the only way to get a JSONNull.
        /// </summary>
        private JSONNull()
        {
        }

        public static JSONNull CreateOrGet()
        {
            return instance;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }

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
