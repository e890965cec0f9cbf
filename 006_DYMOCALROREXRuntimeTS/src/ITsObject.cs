using System.Xml;

namespace DYMO.CALROREX.Runtime.TS
{
	/// <summary>
	/// TS object base interface
	/// </summary>
	internal interface ITsObject
	{

		/// <summary>
		/// Returns the runtime object that is drawn for this Ts object.
		/// </summary>
		LabelObject GetRuntimeObject();

		/// <summary>
		/// Each object writes its own child elements under the given node.
		/// </summary>
		void WriteTsFormat(XmlNode node);
		void ReadTsFormat(XmlNode node);			
	}

}
