using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DYMO.ArtPortfolio.ViewModels
{
	/// <summary>
	/// A clip-art category of the library XML: &lt;Category Id="..." Name="..."/&gt;.
	/// </summary>
	public class ClipartCategory
	{
		public string CategoryId { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// One clip art: a builtin symbol (its Unicode character) or an image file the user added.
	/// </summary>
	public class ClipartInfo
	{
		public string CategotyId { get; set; }
		public string FileName { get; set; }
		public string Unicode { get; set; }

		public bool IsBuiltin
		{
			get { return !string.IsNullOrEmpty(Unicode); }
		}
	}

	/// <summary>
	/// The clip-art items, read from and written to the library XML (&lt;Clipart&gt; with
	/// &lt;Category&gt; and &lt;Art Category="..." Unicode="..." FileName="..."/&gt; elements).
	/// </summary>
	public class ClipartManager : IEnumerable<ClipartInfo>
	{
		private readonly List<ClipartInfo> _arts = new List<ClipartInfo>();

		public static IEnumerable<ClipartCategory> LoadCategories(Stream stream)
		{
			return XDocument.Load(stream).Root.Elements("Category")
				.Select(c => new ClipartCategory { CategoryId = (string)c.Attribute("Id"), Name = (string)c.Attribute("Name") })
				.ToList();
		}

		public void Load(Stream stream)
		{
			List<ClipartInfo> arts = XDocument.Load(stream).Root.Elements("Art")
				.Select(a => new ClipartInfo { CategotyId = (string)a.Attribute("Category"), Unicode = (string)a.Attribute("Unicode"), FileName = (string)a.Attribute("FileName") })
				.ToList();
			_arts.Clear();
			_arts.AddRange(arts);
		}

		public void Save(Stream stream)
		{
			new XDocument(new XElement("Clipart", _arts.Select(a => new XElement("Art",
				new XAttribute("Category", a.CategotyId),
				a.Unicode == null ? null : new XAttribute("Unicode", a.Unicode),
				a.FileName == null ? null : new XAttribute("FileName", a.FileName))))).Save(stream);
		}

		public ClipartInfo Add(string categoryId, string fileName)
		{
			var info = new ClipartInfo { CategotyId = categoryId, FileName = fileName };
			_arts.Insert(0, info);
			return info;
		}

		public void Delete(ClipartInfo info)
		{
			_arts.Remove(info);
		}

		public IEnumerator<ClipartInfo> GetEnumerator()
		{
			return _arts.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
