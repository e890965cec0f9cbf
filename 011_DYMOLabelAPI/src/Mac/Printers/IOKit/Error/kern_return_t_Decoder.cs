/*
 * Splits a kern_return_t value into system, subsystem and code fields for logging, using the same
 * 6/12/14-bit layout as IOReturnDecoder.
 */
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.Error
{
    public class kern_return_t_Decoder
    {
        private readonly int _error;

        public kern_return_t_Decoder(kern_return_t kern_return_t)
        {
            _error = kern_return_t.error;
        }
        
        public kern_return_t_Decoder(int error)
        {
            _error = error;
        }

        public kern_return_t_Decoder(int system, int subsystem, int code)
        {
            // Unlike the system and subsystem, code is not masked, so a code wider than 14 bits
            // also changes the higher fields.
            _error = ((system & 0x3f) << 26) | ((subsystem & 0xfff) << 14) | code;
        }

        public ErrorSystem ErrorSystem => (ErrorSystem)((_error >> 26) & 0x3f);

        public int ErrorSubSystem => ((_error >> 14) & 0xfff);

        public int ErrorCode => (_error & 0x3fff);

        public int Error => _error;

        public void LogError()
        {
            DYMOLog.Info($"Error occured. {Error} System: {ErrorSystem} SubSystem: {ErrorSubSystem} Code:{ErrorCode}");
        }
    }
}
