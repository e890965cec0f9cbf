/*
 * Selects English or metric units for measurements shown or entered.
 */
namespace DYMO.CrossPlatform.Common.Enums
{
	public enum EMeasurementType
	{
		English,
		Metric
	}
}
