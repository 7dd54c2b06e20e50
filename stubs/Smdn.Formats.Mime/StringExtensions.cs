// Stand-in for the string extensions of the Smdn core library: the one member the product calls
// (011 Send_Report_mail: content.Count("...")), counting non-overlapping occurrences.
namespace Smdn
{
    public static class StringExtensions
    {
        public static int Count(this string str, string substr)
        {
            int count = 0;
            for (int i = str.IndexOf(substr, System.StringComparison.Ordinal); i >= 0; i = str.IndexOf(substr, i + substr.Length, System.StringComparison.Ordinal)) count++;
            return count;
        }
    }
}
