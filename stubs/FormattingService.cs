// Stand-in for the host's formatting service (Sage.Formatting.IFormattingService and
// Sage.Business.CRE.FormattingService), which can't be had here: it puts the host's descriptions in
// place of %Name% tokens and makes English plurals and capitals.
using System;
using System.Configuration;
using System.Text.RegularExpressions;

namespace Sage.Formatting
{
	public interface IFormattingService
	{
		string ReplaceDescriptions(string text);
	}
}

namespace Sage.Business.CRE
{
	public class FormattingService : Sage.Formatting.IFormattingService
	{
		public enum Modifier
		{
			Plural,
			U
		}

		/// <summary>
		/// Replaces each %Name% token with the host's description for Name: the appSettings value
		/// under Name, else Name itself.
		/// </summary>
		public string ReplaceDescriptions(string text)
		{
			if (text == null)
			{
				return null;
			}
			return Regex.Replace(text, @"%(\w+)%", delegate(Match match)
			{
				string name = match.Groups[1].Value;
				return ConfigurationManager.AppSettings[name] ?? name;
			});
		}

		public static string ModifyString(string text, Modifier modifier)
		{
			return ModifyString(text, modifier == Modifier.U ? "U" : "P");
		}

		/// <summary>
		/// "P" gives the English plural of the text, "U" capitalizes its first letter.
		/// </summary>
		public static string ModifyString(string text, string modifier)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			if (modifier == "U")
			{
				return char.ToUpper(text[0]) + text.Substring(1);
			}
			string lower = text.ToLower();
			if (lower.EndsWith("y") && lower.Length > 1 && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
			{
				return text.Substring(0, text.Length - 1) + "ies";
			}
			if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh"))
			{
				return text + "es";
			}
			return text + "s";
		}
	}
}
