/*
 * Collects lines of generated C# and re-indents them with tabs by counting open braces, so
 * template text can arrive with any leading whitespace. AppendLine trims each line, adjusts the
 * open-scope count for leading or trailing braces, and hands the indented line to
 * AppendLineToCode. AppendLineToCode drops a blank line that directly follows another blank line.
 * ToString joins the stored lines and trims trailing whitespace.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SOLRIFEN.Dataness.Writers.Formatting
{
    public class CodeBuilder
    {
        /// <summary>
        /// Lines are stored with their indentation already applied, and collapsed blank lines are
        /// never added, so LinesOfCode counts only what ToString emits.
        /// </summary>
        IList<string> _codeLines;
        /// <summary>
        /// Current brace depth; GetIndentation writes one tab per level, and Clear leaves it
        /// unchanged.
        /// </summary>
        private int _scopesStarted;

        public int LinesOfCode => this._codeLines.Count;

        public CodeBuilder()
        {
            this._codeLines = new List<string>();
        }

        public CodeBuilder(StringBuilder sb)
            : this()
        {
            // Every line of the processed text goes through AppendLine, so its original
            // indentation is replaced by the brace-depth indentation.
            foreach (var item in sb.ToString().Split(Environment.NewLine))
            {
                this.AppendLine(item);
            }
        }

        public CodeBuilder AppendLine(string value)
        {
            var closeScopeOnOwnLine = false;
            var line = value.Trim();

            // A leading '}' closes the scope before the line is written, so the line sits at the
            // outer level: at depth 2, "} else {" drops to depth 1, is written with one tab, and
            // its trailing '{' raises the depth back to 2.
            if (line.StartsWith('}'))
            {
                this._scopesStarted--;
            }
            else if (line.EndsWith('}') && !HasEqualScopeStartAndEnd(line))
            {
                line = line.TrimEnd('}');
                closeScopeOnOwnLine = true;
            }

            this.AppendLineToCode(this.GetIndentation() + line);

            // The split-off brace closes the scope, so it is written one tab shallower than the
            // line before it.
            if (closeScopeOnOwnLine)
            {
                this._scopesStarted--;
                this.AppendLineToCode(this.GetIndentation() + "}");
            }
            else if (line.EndsWith('{'))
            {
                this._scopesStarted++;
            }

            return this;
        }

        private void AppendLineToCode(string value)
        {
            // A blank value still carries its indentation tabs, which count as whitespace here, so
            // a run of blank template lines collapses to one stored blank line.
            if (this._codeLines.Count > 0 && string.IsNullOrWhiteSpace(value) &&
                string.IsNullOrWhiteSpace(this._codeLines[this._codeLines.Count - 1]))
            {
                return;
            }

            this._codeLines.Add(value);
        }

        string GetIndentation()
        {
            // A depth of 3 gives "\t\t\t"; a depth of 0 gives an empty prefix.
            return "".PadLeft(this._scopesStarted,'\t');
        }

        bool HasEqualScopeStartAndEnd(string line)
        {
            var startsFound = 0;
            var endsFound = 0;

            foreach (var item in line)
            {
                if (item == '{') startsFound++;
                if (item == '}') endsFound++;
            }

            return startsFound == endsFound;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var line in this._codeLines)
            {
                sb.AppendLine(line);
            }

            // TrimEnd removes the final newline added by AppendLine and any trailing blank line.
            return sb.ToString().TrimEnd();
        }

        public void Clear()
        {
            this._codeLines.Clear();
        }
    }
}
