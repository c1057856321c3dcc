// SqlServerStub (stand-in for SQL Server, not part of the product): splits T-SQL into statements
// and rewrites the constructs the code sends into SQLite: N'' literals, TOP n, @@IDENTITY, dbo.,
// GETDATE/YEAR/MONTH/DAY/CONVERT/LEFT/RIGHT/ISNULL/NEWID, '+' joining strings, nested joins
// ("JOIN a JOIN b ON .. ON ..") and, in the schema script, IDENTITY and text columns.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStub
{
    enum K { Str, Word, Quoted, Num, Op }

    sealed class Tok
    {
        public K Kind;
        public string Text;
        public Tok(K kind, string text) { Kind = kind; Text = text; }
        public string Up { get { return Text.ToUpperInvariant(); } }
        public bool Is(string word) { return Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
    }

    static class TSql
    {
        static readonly string[] StringFuncs = { "CONVERT", "LEFT", "RIGHT", "ISNULL" };

        public static List<Tok> Lex(string s)
        {
            List<Tok> list = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && At(s, i + 1) == '*') { i = s.IndexOf("*/", i + 2); i = i < 0 ? s.Length : i + 2; continue; }
                if ((c == 'N' || c == 'n') && At(s, i + 1) == '\'') { i++; c = '\''; start = i; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char end = c == '[' ? ']' : c;
                    for (i++; i < s.Length; i++)
                        if (s[i] == end) { if (At(s, i + 1) == end) i++; else break; }
                    i++;
                    list.Add(new Tok(c == '\'' ? K.Str : K.Quoted, s.Substring(start, Math.Min(i, s.Length) - start)));
                }
                else if (char.IsDigit(c) || c == '.' && char.IsDigit(At(s, i + 1)))
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Tok(K.Num, s.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0)) i++;
                    list.Add(new Tok(K.Word, s.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                    i += two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "||" ? 2 : 1;
                    list.Add(new Tok(K.Op, s.Substring(start, i - start)));
                }
            }
            return list;
        }

        static char At(string s, int i) { return i < s.Length ? s[i] : '\0'; }

        // Statements end at ';'.
        public static List<List<Tok>> Split(List<Tok> toks)
        {
            List<List<Tok>> all = new List<List<Tok>>();
            List<Tok> cur = new List<Tok>();
            int depth = 0;
            foreach (Tok t in toks)
            {
                if (t.Text == "(") depth++;
                if (t.Text == ")") depth--;
                if (depth > 0 || t.Text != ";") cur.Add(t);
                else if (cur.Count > 0) { all.Add(cur); cur = new List<Tok>(); }
            }
            if (cur.Count > 0) all.Add(cur);
            return all;
        }

        public static int Match(List<Tok> t, int open)
        {
            for (int i = open, depth = 0; i < t.Count; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")" && --depth == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: missing ')'.");
        }

        static List<int[]> Args(List<Tok> t, int from, int to)
        {
            List<int[]> args = new List<int[]>();
            int start = from;
            for (int i = from; i < to; i++)
            {
                if (t[i].Text == "(") i = Match(t, i);
                else if (t[i].Text == ",") { args.Add(new[] { start, i }); start = i + 1; }
            }
            if (to > from) args.Add(new[] { start, to });
            return args;
        }

        public static string Name(Tok t)
        {
            return t.Kind == K.Quoted || t.Kind == K.Str ? Unquote(t.Text) : t.Text;
        }

        public static string Unquote(string s)
        {
            char q = s[0] == '[' ? ']' : s[0];
            return s.Substring(1, s.Length - 2).Replace(new string(q, 2), q.ToString());
        }

        public static string Translate(List<Tok> t, string identity)
        {
            NestJoins(t);
            return Emit(t, 0, t.Count, identity);
        }

        // "JOIN a JOIN b ON x ON y" (a join nested before its ON) becomes "JOIN (a JOIN b ON x) ON y".
        static void NestJoins(List<Tok> t)
        {
            Dictionary<int, List<int[]>> open = new Dictionary<int, List<int[]>>();
            List<int[]> inserts = new List<int[]>();
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")") depth--;
                else if (t[i].Is("JOIN") || t[i].Is("ON"))
                {
                    List<int[]> st;
                    if (!open.TryGetValue(depth, out st)) open[depth] = st = new List<int[]>();
                    if (t[i].Is("JOIN"))
                    {
                        if (st.Count > 0) st[st.Count - 1][1] = 1;
                        st.Add(new[] { i + 1, 0 });
                    }
                    else if (st.Count > 0)
                    {
                        int[] j = st[st.Count - 1];
                        st.RemoveAt(st.Count - 1);
                        if (j[1] == 1) { inserts.Add(new[] { i, ')' }); inserts.Add(new[] { j[0], '(' }); }
                    }
                }
            }
            inserts.Sort((a, b) => b[0].CompareTo(a[0]));
            foreach (int[] ins in inserts) t.Insert(ins[0], new Tok(K.Op, ((char)ins[1]).ToString()));
        }

        static string Emit(List<Tok> t, int i, int end, string identity)
        {
            StringBuilder sb = new StringBuilder();
            string limit = null;
            bool text = false;
            while (i < end)
            {
                Tok k = t[i];
                if (k.Kind == K.Word && i + 1 < end && t[i + 1].Text == "(")
                {
                    int close = Match(t, i + 1);
                    List<string> a = new List<string>();
                    foreach (int[] r in Args(t, i + 2, close)) a.Add(Emit(t, r[0], r[1], identity));
                    Add(sb, Function(k, a, t, i + 2));
                    text = Array.IndexOf(StringFuncs, k.Up) >= 0;
                    i = close + 1;
                    continue;
                }
                if (k.Text == "(")
                {
                    int close = Match(t, i);
                    Add(sb, "(" + Emit(t, i + 1, close, identity) + ")");
                    text = false;
                    i = close + 1;
                    continue;
                }
                if (k.Is("TOP") && i + 1 < end)
                {
                    int close = t[i + 1].Text == "(" ? Match(t, i + 1) : i + 1;
                    limit = close == i + 1 ? t[i + 1].Text : Emit(t, i + 2, close, identity);
                    i = close + 1;
                    continue;
                }
                if (k.Is("dbo") && i + 1 < end && t[i + 1].Text == ".") { i += 2; continue; }
                string s = k.Text;
                if (k.Text == "+")
                {
                    Tok n = i + 1 < end ? t[i + 1] : k;
                    // '+' becomes SQLite concatenation only after a string literal or a
                    // StringFuncs call, or before a string literal or StringFuncs name. Between
                    // two text columns it stays arithmetic in SQLite, where SQL Server
                    // concatenates by the operands' types.
                    if (text || n.Kind == K.Str || Array.IndexOf(StringFuncs, n.Up) >= 0) s = "||";
                }
                else if (k.Is("@@IDENTITY")) s = identity;
                Add(sb, s);
                text = k.Kind == K.Str;
                i++;
            }
            if (limit != null) sb.Append(" LIMIT " + limit);
            return sb.ToString();
        }

        static string Function(Tok name, List<string> a, List<Tok> t, int first)
        {
            switch (name.Up)
            {
                // This gives SQLite's text form of the local time rather than a value of SQL
                // Server's datetime type.
                case "GETDATE": return "datetime('now','localtime')";
                case "YEAR": return "CAST(strftime('%Y'," + a[0] + ") AS INTEGER)";
                case "MONTH": return "CAST(strftime('%m'," + a[0] + ") AS INTEGER)";
                case "DAY": return "CAST(strftime('%d'," + a[0] + ") AS INTEGER)";
                case "LEFT": return "substr(" + a[0] + ",1," + a[1] + ")";
                case "RIGHT": return "substr(" + a[0] + ",-(" + a[1] + "))";
                case "ISNULL": return "ifnull(" + a[0] + "," + a[1] + ")";
                // This yields a lowercase text value built from random hex digits, not a
                // uniqueidentifier as SQL Server's NEWID returns.
                case "NEWID": return "(lower(hex(randomblob(4))||'-'||hex(randomblob(2))||'-'||hex(randomblob(2))||'-'||hex(randomblob(2))||'-'||hex(randomblob(6))))";
                case "CONVERT":
                    string type = t[first].Up;
                    // The length of the target type and any third style argument are dropped. So
                    // CONVERT(varchar(3), x) keeps all of x and date styles format nothing, where
                    // SQL Server truncates and formats. Types that are neither character nor
                    // integer types become NUMERIC.
                    return "CAST(" + a[1] + " AS " + (type.Contains("CHAR") || type.Contains("TEXT") ? "TEXT" : type.Contains("INT") ? "INTEGER" : "NUMERIC") + ")";
            }
            return name.Text + "(" + string.Join(", ", a) + ")";
        }

        static void Add(StringBuilder sb, string s)
        {
            if (sb.Length > 0 && s != "." && s != "," && s != ")" && sb[sb.Length - 1] != '.' && sb[sb.Length - 1] != '(') sb.Append(' ');
            sb.Append(s);
        }

        // Schema script: IDENTITY columns become SQLite's autoincrement keys; text columns compare
        // case-insensitively as in SQL Server's default collation; SET statements have no use here.
        public static List<Tok> Ddl(List<Tok> t)
        {
            if (t[0].Is("SET")) return null;
            if (!t[0].Is("CREATE") || !t[1].Is("TABLE")) return t;
            int open = t.FindIndex(x => x.Text == "(");
            List<Tok> o = t.GetRange(0, open + 1);
            foreach (int[] r in Args(t, open + 1, Match(t, open)))
            {
                List<Tok> p = t.GetRange(r[0], r[1] - r[0]);
                int id = p.FindIndex(x => x.Is("IDENTITY"));
                string type = Name(p[1]).ToLowerInvariant();
                if (id > 0)
                {
                    p.RemoveRange(1, id + 1 < p.Count && p[id + 1].Text == "(" ? Match(p, id + 1) : id);
                    p.RemoveAll(x => x.Is("PRIMARY") || x.Is("KEY"));
                    p.Insert(1, new Tok(K.Word, "INTEGER PRIMARY KEY AUTOINCREMENT"));
                }
                else if (type.Contains("char") || type.Contains("text") || type == "uniqueidentifier")
                    p.Insert(p.Count > 2 && p[2].Text == "(" ? Match(p, 2) + 1 : 2, new Tok(K.Word, "COLLATE NOCASE"));
                if (o.Count > open + 1) o.Add(new Tok(K.Op, ","));
                o.AddRange(p);
            }
            o.Add(new Tok(K.Op, ")"));
            return o;
        }
    }

    sealed class SqlError : Exception
    {
        public readonly int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }
}
