// SmartLocalization, replacement: the texts of the project's root language file,
// Resources/Localization/Language.resx beside the build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private static LanguageManager instance;
		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		private LanguageManager()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Language.resx");
			foreach (XElement data in XDocument.Load(path).Root.Elements("data"))
			{
				texts[(string)data.Attribute("name")] = (string)data.Element("value");
			}
		}

		public static LanguageManager Instance => instance ??= new LanguageManager();

		// null for a key the file lacks
		public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : null;
	}
}
