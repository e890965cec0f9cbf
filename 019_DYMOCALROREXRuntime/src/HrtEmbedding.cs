/*
 * Three levels of HRT embedding, None, Half and Full, valued 0 to 2.
 */
namespace DYMO.CALROREX.Runtime;

public enum HrtEmbedding
{
  None = 0x00,
  Half = 0x01,
  Full = 0x02,
}
