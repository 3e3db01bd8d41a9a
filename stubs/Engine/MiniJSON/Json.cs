// Stand-in for MiniJSON (Json.Deserialize): objects -> Dictionary<string,object>, arrays -> List<object>,
// strings, whole numbers -> long, other numbers -> double, true/false -> bool, null -> null. Invalid text -> null.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            Parser parser = new Parser(json);
            try
            {
                object value = parser.ParseValue();
                parser.SkipWhitespace();
                return parser.AtEnd ? value : null;
            }
            catch (System.FormatException)
            {
                return null;
            }
        }

        private class Parser
        {
            private readonly string s;
            private int i;

            public Parser(string s)
            {
                this.s = s;
            }

            public bool AtEnd
            {
                get { return i >= s.Length; }
            }

            public void SkipWhitespace()
            {
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                {
                    i++;
                }
            }

            private char Next()
            {
                if (i >= s.Length)
                {
                    throw new System.FormatException("unexpected end of JSON");
                }
                return s[i++];
            }

            private void Expect(string word)
            {
                if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
                {
                    throw new System.FormatException("expected " + word + " at " + i);
                }
                i += word.Length;
            }

            public object ParseValue()
            {
                SkipWhitespace();
                if (AtEnd)
                {
                    throw new System.FormatException("unexpected end of JSON");
                }
                char c = s[i];
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                        return ParseString();
                    case 't':
                        Expect("true");
                        return true;
                    case 'f':
                        Expect("false");
                        return false;
                    case 'n':
                        Expect("null");
                        return null;
                    default:
                        return ParseNumber();
                }
            }

            private Dictionary<string, object> ParseObject()
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                i++;
                SkipWhitespace();
                if (!AtEnd && s[i] == '}')
                {
                    i++;
                    return result;
                }
                while (true)
                {
                    SkipWhitespace();
                    if (AtEnd || s[i] != '"')
                    {
                        throw new System.FormatException("expected a key at " + i);
                    }
                    string key = ParseString();
                    SkipWhitespace();
                    if (Next() != ':')
                    {
                        throw new System.FormatException("expected ':' at " + (i - 1));
                    }
                    result[key] = ParseValue();
                    SkipWhitespace();
                    char c = Next();
                    if (c == '}')
                    {
                        return result;
                    }
                    if (c != ',')
                    {
                        throw new System.FormatException("expected ',' or '}' at " + (i - 1));
                    }
                }
            }

            private List<object> ParseArray()
            {
                List<object> result = new List<object>();
                i++;
                SkipWhitespace();
                if (!AtEnd && s[i] == ']')
                {
                    i++;
                    return result;
                }
                while (true)
                {
                    result.Add(ParseValue());
                    SkipWhitespace();
                    char c = Next();
                    if (c == ']')
                    {
                        return result;
                    }
                    if (c != ',')
                    {
                        throw new System.FormatException("expected ',' or ']' at " + (i - 1));
                    }
                }
            }

            private string ParseString()
            {
                StringBuilder sb = new StringBuilder();
                i++;
                while (true)
                {
                    char c = Next();
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    char e = Next();
                    switch (e)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            sb.Append(e);
                            break;
                        case 'b':
                            sb.Append('\b');
                            break;
                        case 'f':
                            sb.Append('\f');
                            break;
                        case 'n':
                            sb.Append('\n');
                            break;
                        case 'r':
                            sb.Append('\r');
                            break;
                        case 't':
                            sb.Append('\t');
                            break;
                        case 'u':
                            if (i + 4 > s.Length)
                            {
                                throw new System.FormatException("bad \\u escape at " + i);
                            }
                            sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            i += 4;
                            break;
                        default:
                            throw new System.FormatException("bad escape at " + (i - 1));
                    }
                }
            }

            private object ParseNumber()
            {
                int start = i;
                while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
                {
                    i++;
                }
                string text = s.Substring(start, i - start);
                long l;
                if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                {
                    return l;
                }
                double d;
                if (text.Length > 0 && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return d;
                }
                throw new System.FormatException("bad value at " + start);
            }
        }
    }
}
