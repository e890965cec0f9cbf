/*
 * Gives readable names to the four numbered merge-print help topics; each constant carries the
 * same ID as its CalrorexHelp counterpart.
 */
namespace DYMO.CALROREX
{
    /// <summary>
    /// Help topics by name, for CalrorexHelp.Show(int).
    /// </summary>
    public static class CalrorexHelpTopicId
    {
        public const int MergePrintGettingStarted = CalrorexHelp.MergePrint_1;
        public const int MergePrintConnectToData = CalrorexHelp.MergePrint_2;
        public const int MergePrintMaping = CalrorexHelp.MergePrint_3;
        public const int MergePrintPrinting = CalrorexHelp.MergePrint_4;
    }
}
