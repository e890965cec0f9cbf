/*
 * Keeps one shared, lazily created collection of custom label definitions and loads more from XML.
 * Each child element of the XML's root becomes a CustomLabelInfo, and an entry whose Name is
 * already present replaces the earlier one. Assigning the collection clears the label info cache
 * in LabelInfoFactory and registers each label's paper with PaperInfoFactory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using System.IO;

namespace DYMO.LabelAPI
{
	public class CustomLabelInfoFactory
	{
		/// <summary>
		/// Singleton access
		/// </summary>
		private static CustomLabelInfoFactory _instance;

		public static CustomLabelInfoFactory Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new CustomLabelInfoFactory();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Private constructor
		/// </summary>
		private CustomLabelInfoFactory()
		{
		}

		private EnumerableCollection<ILabelInfo<IPaperInfo>> _customLabelInfos;

		/// <summary>
		/// Cached custom label infos
		/// </summary>
		public EnumerableCollection<ILabelInfo<IPaperInfo>> CustomLabelInfos
		{
			get
			{
				if (_customLabelInfos == null)
				{
					_customLabelInfos = new EnumerableCollection<ILabelInfo<IPaperInfo>>();
				}
				return _customLabelInfos;
			}
			set
			{
				_customLabelInfos = value;

				// clear label cached label infos to force reload of the custom labels
				LabelInfoFactory.ClearLabelInfos();

				// check that for custom labels also exist custom papers, if not create it before
				List<IPaperInfo> paperInfos = new List<IPaperInfo>();
				foreach (ILabelInfo<IPaperInfo> info in value)
				{
					paperInfos.Add(info.PaperInfo);
				}
				PaperInfoFactory.AddCustomPapers(paperInfos);
			}
		}

		/// <summary>
		/// Add items to existing CustomLabelInfos from the file
		/// </summary>
		public EnumerableCollection<ILabelInfo<IPaperInfo>> AddToCustomLabelInfos(string fileName, out ILabelInfo<IPaperInfo> first)
		{
			first = null;
			// coll is the cached collection itself, so the additions below change CustomLabelInfos
			// before the setter runs.
			EnumerableCollection<ILabelInfo<IPaperInfo>> coll = CustomLabelInfos;

			using (new ScopeInvariantLocale())
			{
				var xml = XDocument.Load(fileName);
				// Only direct children of the first root element are read. first keeps the first
				// parsed entry even if a later one with the same Name removes it from coll.
				foreach (XElement node in xml.Elements().First().Elements())
				{
					var li = new CustomLabelInfo(node);
					if (first == null)
					{
						first = li;
					}
					AddNoDuplicate(li, coll);
				}
				// Assigning the same collection back runs the setter, so caches are cleared and
				// papers registered.
				CustomLabelInfos = coll;
			}


			return coll;
		}

		// Create CustomLabelInfo's from XML string.
		public EnumerableCollection<ILabelInfo<IPaperInfo>> CustomLabelsFromString(string value)
		{
			// Builds a separate collection and leaves CustomLabelInfos and the caches untouched.
			EnumerableCollection<ILabelInfo<IPaperInfo>> coll = new EnumerableCollection<ILabelInfo<IPaperInfo>>();

            using (new ScopeInvariantLocale())
            {
				using (TextReader s = new StringReader(value))
				{
                    var xml = XDocument.Load(s);
                    foreach (XElement node in xml.Elements().First().Elements())
                    {
                        AddNoDuplicate(new CustomLabelInfo(node), coll);
                    }
                    return coll;
                }
            }
        }

		private void AddNoDuplicate(CustomLabelInfo info, EnumerableCollection<ILabelInfo<IPaperInfo>> coll)
		{
			// Removes the first entry with the same Name and appends the new one, so [A, B] plus a
			// new A gives [B, A].
			ILabelInfo<IPaperInfo> found = coll.FirstOrDefault(a => a.Name == info.Name);
			if (found != null)
			{
				coll.Remove(found);
			}
			coll.Add(info);
		}

	}
}
