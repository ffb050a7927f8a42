/*
 * XORs every character of a string with a key, and answers only callers from this same assembly.
 */
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

internal static class Module1
{
	public static string SERT(this string e, int n = 0)
	{
		if (Assembly.GetExecutingAssembly().FullName != Assembly.GetCallingAssembly().FullName)
		{
			return null;
		}
		string text = e;
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// The cast to char keeps only the low 16 bits of n.
			stringBuilder.Append((char)(c ^ n));
		}
		return stringBuilder.ToString();
	}
}
