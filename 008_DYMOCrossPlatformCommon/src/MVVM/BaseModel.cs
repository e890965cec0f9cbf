/*
 * Empty model base that only inherits property-change notification.
 */
namespace DYMO.CrossPlatform.Common.MVVM
{
	public class BaseModel : BasePropertyNotify
	{
		public BaseModel()
			: base()
		{
		}

	}
}
