/*
 * Holds an identity as two freely settable strings, Id and Name, which start as empty strings
 * rather than null and are never validated.
 */
namespace DYMO.CALROREX.Desktop.OE
{
	public class OEIdentity : System.Object
	{
		#region Data Members
		private string m_id = System.String.Empty;
		private string m_name = System.String.Empty;
		#endregion Data Members
		#region Properties
		public string Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}
		#endregion
	}
}
