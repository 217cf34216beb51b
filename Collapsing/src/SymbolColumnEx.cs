/*
 * Turns an array of symbol columns into text with index 0 of each column on the bottom line. The
 * longest column sets the number of lines, and shorter columns are padded with blanks. For
 * example, columns of lengths 3 and 1 give three lines, and only the last line shows the second
 * column's symbol.
 */
using System.Collections.Generic;
using System.Text;

namespace Collapsing
{
    public static class SymbolColumnEx
    {
        /// <summary>
        /// Each present symbol is followed by one tab and each missing one by two; an empty array
        /// gives an empty string.
        /// </summary>
        public static string Print(this List<Symbol>[] SymbolColumns)
        {
            StringBuilder sb = new StringBuilder();

            var longest = 0;
            foreach (List<Symbol> column in SymbolColumns)
            {
                if (column.Count > longest)
                {
                    longest = column.Count;
                }
            }

            for (int row = (longest) - 1; row >= 0; row--)
            {
                var sbLine = "";
                foreach (List<Symbol> column in SymbolColumns)
                {
                    if (column.Count > row)
                    {
                        sbLine += column[row] + "\t";
                    }
                    else
                    {
                        sbLine += "\t\t";
                    }

                }
                sb.AppendLine(sbLine);
            }

            return sb.ToString();
        }
    }
}
