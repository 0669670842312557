// Stand-in for the game's web service: an HTTP server on 127.0.0.1 that answers every endpoint
// BrilaRia's DatabaseController calls (POST {root}/{Endpoint} with a JSON body, or GET when the game
// sends no body), keeping all data in memory (Store.cs). Nothing is sent anywhere: mail is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var store = new Store();
            string port = Environment.GetEnvironmentVariable("BRILARIA_SERVICE_PORT");
            if (string.IsNullOrEmpty(port))
            {
                port = "5080";
            }

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = args[++i];
                }
                else if (args[i] == "--account" && i + 1 < args.Length)
                {
                    // --account ID:PASSWORD:EMAIL registers a player at start (for scripted runs).
                    string spec = args[++i];
                    int first = spec.IndexOf(':');
                    int last = spec.LastIndexOf(':');
                    if (first < 0 || last == first)
                    {
                        return Usage("bad --account " + spec);
                    }
                    string error = store.AddAccount(spec.Substring(0, first), spec.Substring(first + 1, last - first - 1), spec.Substring(last + 1));
                    if (error != null)
                    {
                        return Usage(error);
                    }
                }
                else if (int.TryParse(args[i], out _))
                {
                    port = args[i];
                }
                else
                {
                    return Usage("unknown argument " + args[i]);
                }
            }
            if (!int.TryParse(port, out int portNumber) || portNumber <= 0 || portNumber > 65535)
            {
                return Usage("bad port " + port);
            }

            string url = "http://127.0.0.1:" + portNumber + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("BrilaRia game service stand-in listening on " + url);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => Serve(store, context));
            }
        }

        static int Usage(string error)
        {
            Console.Error.WriteLine(error);
            Console.Error.WriteLine("usage: GameService [--port N | N] [--account ID:PASSWORD:EMAIL]...   (port default: $BRILARIA_SERVICE_PORT or 5080)");
            return 2;
        }

        /// <summary>Routes by the last path segment, so both /Endpoint and /any/prefix/Endpoint work.</summary>
        static void Serve(Store store, HttpListenerContext context)
        {
            string[] segments = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            string endpoint = segments.Length > 0 ? segments[segments.Length - 1] : string.Empty;
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (body.Trim().Length > 0 && !Json.TryParseObject(body, fields))
                {
                    reply = Reply.Error(400, "Bad JSON");
                }
                else
                {
                    lock (store)
                    {
                        reply = store.Handle(endpoint, fields, context.Request.RemoteEndPoint.Address.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, e.Message);
            }

            Console.WriteLine(context.Request.HttpMethod + " /" + endpoint + " -> " + reply.Status
                + (reply.Status == 200 ? string.Empty : " " + reply.Body));
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("  (could not answer: " + e.Message + ")");
            }
        }
    }

    /// <summary>A status code and a body (a JSON string literal, as the game expects).</summary>
    public sealed class Reply
    {
        public int Status;
        public string Body;

        public static Reply Ok(string body)
        {
            return new Reply { Status = 200, Body = body };
        }

        public static Reply Error(int status, string message)
        {
            return new Reply { Status = status, Body = Json.Quote(message) };
        }
    }

    /// <summary>
    /// The game builds its JSON by string concatenation, so bodies can hold raw CR/LF and U+001C
    /// in strings, stray backslashes (WeakEncryption turns 'Y' into '\') and unescaped quotes. This
    /// reader takes flat objects of strings leniently: a quote ends a string only where the next
    /// key or the closing brace follows; unknown escapes stay as they are.
    /// </summary>
    public static class Json
    {
        public static bool TryParseObject(string text, Dictionary<string, string> fields)
        {
            int i = SkipSpace(text, 0);
            if (i >= text.Length || text[i] != '{')
            {
                return false;
            }
            i = SkipSpace(text, i + 1);
            if (i < text.Length && text[i] == '}')
            {
                return true;
            }
            while (i < text.Length)
            {
                if (text[i] != '"')
                {
                    return false;
                }
                string key = ReadString(text, ref i, true);
                i = SkipSpace(text, i);
                if (key == null || i >= text.Length || text[i] != ':')
                {
                    return false;
                }
                i = SkipSpace(text, i + 1);
                string value;
                if (i < text.Length && text[i] == '"')
                {
                    value = ReadString(text, ref i, false);
                    if (value == null)
                    {
                        return false;
                    }
                }
                else
                {
                    int start = i;
                    while (i < text.Length && text[i] != ',' && text[i] != '}')
                    {
                        i++;
                    }
                    value = text.Substring(start, i - start).Trim();
                }
                fields[key] = value;
                i = SkipSpace(text, i);
                if (i < text.Length && text[i] == '}')
                {
                    return true;
                }
                if (i >= text.Length || text[i] != ',')
                {
                    return false;
                }
                i = SkipSpace(text, i + 1);
            }
            return false;
        }

        /// <summary>Reads the string whose opening quote is at i; leaves i after its closing quote.</summary>
        static string ReadString(string text, ref int i, bool isKey)
        {
            var result = new StringBuilder();
            i++;
            while (i < text.Length)
            {
                char c = text[i];
                if (c == '"' && EndsString(text, i, isKey))
                {
                    i++;
                    return result.ToString();
                }
                if (c == '\\' && i + 1 < text.Length)
                {
                    char e = text[i + 1];
                    string unescaped = null;
                    switch (e)
                    {
                        case '"': unescaped = EndsString(text, i + 1, isKey) ? null : "\""; break;
                        case '\\': unescaped = "\\"; break;
                        case '/': unescaped = "/"; break;
                        case 'b': unescaped = "\b"; break;
                        case 'f': unescaped = "\f"; break;
                        case 'n': unescaped = "\n"; break;
                        case 'r': unescaped = "\r"; break;
                        case 't': unescaped = "\t"; break;
                        case 'u':
                            if (i + 5 < text.Length && int.TryParse(text.AsSpan(i + 2, 4), System.Globalization.NumberStyles.HexNumber, null, out int code))
                            {
                                result.Append((char)code);
                                i += 6;
                                continue;
                            }
                            break;
                    }
                    if (unescaped != null)
                    {
                        result.Append(unescaped);
                        i += 2;
                        continue;
                    }
                }
                result.Append(c);
                i++;
            }
            return null;
        }

        /// <summary>True when the quote at i is followed by ':' (keys), or by '}' / ', "Key":' (values).</summary>
        static bool EndsString(string text, int i, bool isKey)
        {
            int j = SkipSpace(text, i + 1);
            if (isKey)
            {
                return j < text.Length && text[j] == ':';
            }
            if (j >= text.Length || text[j] == '}')
            {
                return true;
            }
            if (text[j] != ',')
            {
                return false;
            }
            j = SkipSpace(text, j + 1);
            if (j >= text.Length || text[j] != '"')
            {
                return false;
            }
            int close = text.IndexOf('"', j + 1);
            return close > 0 && SkipSpace(text, close + 1) < text.Length && text[SkipSpace(text, close + 1)] == ':';
        }

        static int SkipSpace(string text, int i)
        {
            while (i < text.Length && char.IsWhiteSpace(text[i]))
            {
                i++;
            }
            return i;
        }

        /// <summary>A JSON string literal.</summary>
        public static string Quote(string value)
        {
            var result = new StringBuilder("\"");
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': result.Append("\\\""); break;
                    case '\\': result.Append("\\\\"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            result.Append(c);
                        }
                        break;
                }
            }
            return result.Append('"').ToString();
        }
    }
}
