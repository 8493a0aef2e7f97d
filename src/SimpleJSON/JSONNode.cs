/*
 * Base of the JSON tree: it holds the member API that value nodes inherit unchanged, a struct
 * enumerator over containers, compact text output and a recursive-descent parser. Parse hands one
 * position index by ref to ParseValue, which skips whitespace and picks ParseObject, ParseArray,
 * ParseString, ParseNumber or ExpectWord by the first character. The object and array readers call
 * ParseValue again for each member, so nesting depth follows the text. Each reader leaves the
 * index just past what it consumed, and each malformed spot is reported through ParseError with
 * that index in the message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every JSON node. The defaults here are those of a value node, which has no members:
    /// reads find nothing (null), and adding or setting a member fails. JSONObject and JSONArray
    /// override them.
    /// </summary>
    public abstract class JSONNode
    {
        /// <summary>
        /// Walks an object's members or an array's items (with an empty key); a value node has none.
        /// </summary>
        public struct Enumerator
        {
            private readonly JSONContainerType type;
            /// <summary>
            /// False only for a default-constructed enumerator, which the base GetEnumerator
            /// returns for value nodes; MoveNext then stops at once without touching either inner
            /// enumerator.
            /// </summary>
            private readonly bool hasItems;
            /// <summary>
            /// Only the enumerator matching type is live; the other stays default and is never
            /// advanced or read.
            /// </summary>
            private Dictionary<string, JSONNode>.Enumerator objectEnumerator;
            private List<JSONNode>.Enumerator arrayEnumerator;

            public Enumerator(Dictionary<string, JSONNode>.Enumerator aDictEnum)
            {
                type = JSONContainerType.Object;
                hasItems = true;
                objectEnumerator = aDictEnum;
                arrayEnumerator = default(List<JSONNode>.Enumerator);
            }

            public Enumerator(List<JSONNode>.Enumerator aArrayEnum)
            {
                type = JSONContainerType.Array;
                hasItems = true;
                objectEnumerator = default(Dictionary<string, JSONNode>.Enumerator);
                arrayEnumerator = aArrayEnum;
            }

            public KeyValuePair<string, JSONNode> Current
            {
                get
                {
                    if (type == JSONContainerType.Object)
                        return objectEnumerator.Current;
                    // Array items have no names, so each is paired with an empty key.
                    return new KeyValuePair<string, JSONNode>(string.Empty, arrayEnumerator.Current);
                }
            }

            public bool MoveNext()
            {
                if (!hasItems)
                    return false;
                if (type == JSONContainerType.Object)
                    return objectEnumerator.MoveNext();
                return arrayEnumerator.MoveNext();
            }
        }

        public abstract JSONNodeType Tag { get; }

        public virtual bool IsObject { get { return false; } }

        /// <summary>
        /// A container marked inline is written compactly even in indented output.
        /// </summary>
        public virtual bool Inline { get; set; }

        public virtual Enumerator GetEnumerator()
        {
            // All fields are default, so hasItems is false and a foreach over a value node runs
            // zero times.
            return new Enumerator();
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            // Reading a member of a value node gives null, while writing one fails loudly with the
            // node's tag in the message.
            set { throw new InvalidOperationException("A JSON " + Tag + " has no members."); }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { throw new InvalidOperationException("A JSON " + Tag + " has no items."); }
        }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem)
        {
            throw new InvalidOperationException("A JSON " + Tag + " has no members.");
        }

        /// <summary>
        /// Each Remove returns the removed node, or null when there was nothing to remove.
        /// </summary>
        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return null;
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);

        public abstract void SerializeBinary(BinaryWriter aWriter);

        /// <summary>
        /// Compact JSON text, with no whitespace between tokens.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// The text of a JSON string without its quotes: quote, backslash and control characters
        /// escaped, everything else as it is.
        /// </summary>
        internal static string Escape(string aText)
        {
            // The eight spare chars leave room for a few escapes before the builder has to grow.
            StringBuilder sb = new StringBuilder(aText.Length + 8);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads one JSON value (RFC 8259) with optional whitespace around it. Objects become
        /// JSONObject (a repeated key keeps its last value), arrays JSONArray, and the values
        /// JSONString, JSONNumber, JSONBool or JSONNull. Malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            // ParseValue skips leading whitespace itself and trailing whitespace is skipped here.
            // With " [1, 2] x" the array ends at index 7, whitespace runs to 8, and the error
            // reports position 8.
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipWhitespace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw ParseError(pos, "text after the value");
            return node;
        }

        private static JSONNode ParseValue(string s, ref int pos)
        {
            SkipWhitespace(s, ref pos);
            // Reached for empty or all-whitespace input and for text that ends after ':', ',' or
            // an opening bracket.
            if (pos >= s.Length)
                throw ParseError(pos, "end of text where a value belongs");
            char c = s[pos];
            // The first character alone decides the kind of value; the literals are then checked
            // whole by ExpectWord.
            switch (c)
            {
                case '{':
                    return ParseObject(s, ref pos);
                case '[':
                    return ParseArray(s, ref pos);
                case '\"':
                    return new JSONString(ParseString(s, ref pos));
                case 't':
                    ExpectWord(s, ref pos, "true");
                    return new JSONBool(true);
                case 'f':
                    ExpectWord(s, ref pos, "false");
                    return new JSONBool(false);
                case 'n':
                    ExpectWord(s, ref pos, "null");
                    return JSONNull.CreateOrGet();
                default:
                    // A number may start only with '-' or a digit, so '+1' and '.5' are rejected
                    // here as unexpected characters.
                    if (c == '-' || (c >= '0' && c <= '9'))
                        return ParseNumber(s, ref pos);
                    throw ParseError(pos, "unexpected '" + c + "'");
            }
        }

        private static JSONNode ParseObject(string s, ref int pos)
        {
            JSONObject obj = new JSONObject();
            // Steps over the '{' that ParseValue saw; an empty object is accepted only right after
            // it, so "{,}" fails at the comma as a member name that is not a string.
            pos++;
            SkipWhitespace(s, ref pos);
            if (pos < s.Length && s[pos] == '}')
            {
                pos++;
                return obj;
            }
            while (true)
            {
                SkipWhitespace(s, ref pos);
                if (pos >= s.Length || s[pos] != '\"')
                    throw ParseError(pos, "a member name must be a string");
                string key = ParseString(s, ref pos);
                SkipWhitespace(s, ref pos);
                if (pos >= s.Length || s[pos] != ':')
                    throw ParseError(pos, "':' expected");
                pos++;
                obj[key] = ParseValue(s, ref pos);
                SkipWhitespace(s, ref pos);
                // After a comma the loop requires another member, so a trailing comma as in
                // {"a":1,} fails on the '}' as a missing member name.
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                throw ParseError(pos, "',' or '}' expected");
            }
        }

        private static JSONNode ParseArray(string s, ref int pos)
        {
            JSONArray array = new JSONArray();
            pos++;
            SkipWhitespace(s, ref pos);
            if (pos < s.Length && s[pos] == ']')
            {
                pos++;
                return array;
            }
            while (true)
            {
                // JSONArray.Add ignores the key, so null is passed. A trailing comma fails here
                // too, because ParseValue then meets ']' and reports it as unexpected.
                array.Add(null, ParseValue(s, ref pos));
                SkipWhitespace(s, ref pos);
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    return array;
                }
                throw ParseError(pos, "',' or ']' expected");
            }
        }

        /// <summary>
        /// Reads a quoted string starting at its opening quote and returns it unescaped.
        /// </summary>
        private static string ParseString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '\"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // A backslash as the last character ends the loop and is reported as an
                // unterminated string.
                if (pos >= s.Length)
                    break;
                char e = s[pos++];
                switch (e)
                {
                    case '\"': sb.Append('\"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw ParseError(pos, "four hex digits expected after \\u");
                        sb.Append((char)code);
                        pos += 4;
                        break;
                    default:
                        // pos has already passed the escape letter, so pos - 1 points at it.
                        throw ParseError(pos - 1, "unknown escape '\\" + e + "'");
                }
            }
            throw ParseError(pos, "unterminated string");
        }

        private static JSONNode ParseNumber(string s, ref int pos)
        {
            int start = pos;
            // Collects a run of number characters without checking their order and lets
            // double.TryParse judge it: "-1.5e3," stops at the comma and gives -1500, while "1-2"
            // is collected whole and rejected at its start.
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
                pos++;
            double value;
            if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw ParseError(start, "malformed number");
            return new JSONNumber(value);
        }

        private static void ExpectWord(string s, ref int pos, string word)
        {
            // Compares ordinally against the text at pos, so text that ends early, as in "nul",
            // fails just like a wrong letter.
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
                throw ParseError(pos, "'" + word + "' expected");
            pos += word.Length;
        }

        private static void SkipWhitespace(string s, ref int pos)
        {
            // Only the four JSON whitespace characters are skipped; any other, such as a form
            // feed, stops the scan and is then reported by the caller.
            while (pos < s.Length && (s[pos] == ' ' || s[pos] == '\t' || s[pos] == '\n' || s[pos] == '\r'))
                pos++;
        }

        private static FormatException ParseError(int pos, string what)
        {
            return new FormatException("JSON parse error at " + pos + ": " + what);
        }
    }
}
