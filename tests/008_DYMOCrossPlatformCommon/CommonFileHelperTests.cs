/*
 * Saves two NoteDocument files through the IFileHelper the service locator supplies, then opens
 * them against an XSD that SchemaAssembly serves from memory; the file whose Note text is longer
 * than five characters must fail validation with DYMOSerializationException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Xunit;

namespace Tests._008
{
	/// <summary>
	/// Serializes as a single Note element holding Text, which the schema limits to five
	/// characters.
	/// </summary>
	public class NoteDocument : IDYMOXMLSerializable
	{
		public string Text { get; set; }

		public void Serialize(XmlWriter writer)
		{
			writer.WriteElementString("Note", Text);
		}

		public void Deserialize(XmlReader reader)
		{
			// Moves past the declaration and whitespace so the reader sits on the Note element
			// before its text is read.
			reader.MoveToContent();
			Text = reader.ReadElementContentAsString("Note", "");
		}
	}

	// An assembly whose only manifest resource is the schema, named as CommonFileHelper looks it up.
	class SchemaAssembly : Assembly
	{
		public override AssemblyName GetName() { return new AssemblyName("Notes"); }

		public override Stream GetManifestResourceStream(string name)
		{
			const string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Note'><xs:simpleType>"
				+ "<xs:restriction base='xs:string'><xs:maxLength value='5'/></xs:restriction></xs:simpleType></xs:element></xs:schema>";
			// The name joins the assembly name, folder and file with dots, as given to OpenFile;
			// any other name returns null.
			return name == "Notes.Schemas.Note.xsd" ? new MemoryStream(Encoding.UTF8.GetBytes(xsd)) : null;
		}
	}

	// Save an IDYMOXMLSerializable document and open it with schema validation.
	[Collection("ServiceLocator")]
	public class CommonFileHelperTests
	{
		[Fact]
		public void SavesAndOpensAValidDocumentAndRefusesOneThatBreaksTheSchema()
		{
			var files = ServiceLocator.Instance.CreateTypeFromInterface<IFileHelper>();
			// A new folder per run keeps runs apart, and it is removed whole in the finally block.
			string folder = Path.Combine(Path.GetTempPath(), "t008-" + Guid.NewGuid().ToString("N"));
			try
			{
				string good = Path.Combine(folder, "good.xml"), bad = Path.Combine(folder, "bad.xml");
				files.SaveFile(good, new NoteDocument { Text = "hello" });
				// Saving does not check the schema, so this eight-character note is written and
				// only fails when opened.
				files.SaveFile(bad, new NoteDocument { Text = "too long" });

				Assert.Equal("hello", files.OpenFile<NoteDocument>(good, new SchemaAssembly(), "Schemas", "Note.xsd").Text);
				Assert.Throws<DYMOSerializationException>(() => files.OpenFile<NoteDocument>(bad, new SchemaAssembly(), "Schemas", "Note.xsd"));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
