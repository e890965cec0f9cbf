namespace DYMO.CALROREX.MergePrint
{
    /// <summary>
    /// Page positions of the merge print wizard with its getting-started page shown.
    /// </summary>
    public static class MergePrintWizardPageIndex
    {
        public const int GettingStartedPageIndex = 0;
        public const int DataFilePageIndex = 1;
        public const int MappingPageIndex = 2;
        public const int PrintingPageIndex = 3;
    }
}
