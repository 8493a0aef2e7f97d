using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

        /// <summary>
        /// The shortest text that reads back as the same double, with '.' as decimal point, so
        /// whole numbers are written without a fraction (3, not 3.0).
        /// </summary>
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(m_Data.ToString("R", CultureInfo.InvariantCulture));
        }

        public override void SerializeBinary(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Number);
            aWriter.Write(m_Data);
        }
    }
}
