using System.Xml;

namespace Raylib.IO
{
	public class XmlFuncs
	{
		public static int GetSubChildIntValueByName (XmlNode nd, string TagName)
		{
			// A missing or empty child falls back to string.Empty, which int.Parse rejects with a
			// FormatException, so these typed getters need the child present.
			return int.Parse (GetSubChildStringValueByName (nd, TagName));
		}

		public static long GetSubChildLongValueByName (XmlNode nd, string TagName)
		{
			return long.Parse (GetSubChildStringValueByName (nd, TagName));
		}

		public static bool GetSubChildBoolValueByName (XmlNode nd, string TagName)
		{
			return bool.Parse (GetSubChildStringValueByName (nd, TagName));
		}

		public static double GetSubChildDoubleValueByName (XmlNode nd, string TagName)
		{
			// double.Parse and float.Parse use the current culture, so a decimal comma or point in
			// the file must match it.
			return double.Parse (GetSubChildStringValueByName (nd, TagName));
		}

		public static float GetSubChildFloatValueByName (XmlNode nd, string TagName)
		{
			return float.Parse (GetSubChildStringValueByName (nd, TagName));
		}

		public static string GetSubChildStringValueByName (XmlNode nd, string TagName)
		{
			return GetSubChildStringValueByName (nd, TagName, string.Empty);
		}

		/// <summary>
		/// Gets the value of a child
		/// </summary>
		/// <returns>The string value.</returns>
		/// <param name="nd">The XmlNode.</param>
		/// <param name="TagName">The Name of the Child.</param>
		/// <param name="Default">The Default Value of the Child</param>
		public static string GetSubChildStringValueByName (XmlNode nd, string TagName, string Default)
		{
			// The cast throws if nd is not an element. GetElementsByTagName searches all
			// descendants, so a deeper match earlier in document order wins.
			XmlNodeList nodes = ((XmlElement)nd).GetElementsByTagName (TagName);

			if (nodes.Count > 0) {
				
				// An empty element such as <Tag/> has no first child and yields Default. Only the
				// first child node's value is read, so text split by another node comes back
				// partial.
				if (nodes [0].FirstChild == null) {
					return Default;
				} else {
					return nodes [0].FirstChild.Value;
				}
			}

			return Default;
		}

		/// <summary>
		/// Returns the first descendant element with this name, or null when none exists.
		/// </summary>
		public static XmlElement GetSubElementWithName (XmlNode nd, string NodeName)
		{
			XmlNodeList nodes = ((XmlElement)nd).GetElementsByTagName (NodeName);
			if (nodes.Count > 0) {
				return (XmlElement)nodes [0];
			} else {
				return null;
			}
		}
	}
}
