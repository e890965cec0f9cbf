namespace DYMO.CALROREX.Runtime.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CassetteInfoLoc {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CassetteInfoLoc() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.CALROREX.Runtime.Resources.CassetteInfoLoc", typeof(CassetteInfoLoc).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DurableLabel {
            get {
                return ResourceManager.GetString("DurableLabel", resourceCulture);
            }
        }

        internal static string FourFifthsByFourFifthsInch {
            get {
                return ResourceManager.GetString("FourFifthsByFourFifthsInch", resourceCulture);
            }
        }

        internal static string FourFifthsByFourInch {
            get {
                return ResourceManager.GetString("FourFifthsByFourInch", resourceCulture);
            }
        }

        internal static string FourFifthsByOneAndAHalfInch {
            get {
                return ResourceManager.GetString("FourFifthsByOneAndAHalfInch", resourceCulture);
            }
        }

        internal static string HalfByHalfInch {
            get {
                return ResourceManager.GetString("HalfByHalfInch", resourceCulture);
            }
        }

        internal static string HalfByOneAndAHalfInch {
            get {
                return ResourceManager.GetString("HalfByOneAndAHalfInch", resourceCulture);
            }
        }

        internal static string HalfByOneAndSevenEighthsInch {
            get {
                return ResourceManager.GetString("HalfByOneAndSevenEighthsInch", resourceCulture);
            }
        }

        internal static string HalfByOneInch {
            get {
                return ResourceManager.GetString("HalfByOneInch", resourceCulture);
            }
        }

        internal static string HalfByThreeQuartersInch {
            get {
                return ResourceManager.GetString("HalfByThreeQuartersInch", resourceCulture);
            }
        }

        internal static string HalfInch {
            get {
                return ResourceManager.GetString("HalfInch", resourceCulture);
            }
        }

        internal static string HST12_341_English {
            get {
                return ResourceManager.GetString("HST12_341_English", resourceCulture);
            }
        }

        internal static string HST12_341_Metric {
            get {
                return ResourceManager.GetString("HST12_341_Metric", resourceCulture);
            }
        }

        internal static string HST12_468_English {
            get {
                return ResourceManager.GetString("HST12_468_English", resourceCulture);
            }
        }

        internal static string HST12_468_Metric {
            get {
                return ResourceManager.GetString("HST12_468_Metric", resourceCulture);
            }
        }

        internal static string HST24_341_English {
            get {
                return ResourceManager.GetString("HST24_341_English", resourceCulture);
            }
        }

        internal static string HST24_341_Metric {
            get {
                return ResourceManager.GetString("HST24_341_Metric", resourceCulture);
            }
        }

        internal static string HST24_468_English {
            get {
                return ResourceManager.GetString("HST24_468_English", resourceCulture);
            }
        }

        internal static string HST24_468_Metric {
            get {
                return ResourceManager.GetString("HST24_468_Metric", resourceCulture);
            }
        }

        internal static string HST538_341_English {
            get {
                return ResourceManager.GetString("HST538_341_English", resourceCulture);
            }
        }

        internal static string HST538_341_Metric {
            get {
                return ResourceManager.GetString("HST538_341_Metric", resourceCulture);
            }
        }

        internal static string HST538_468_English {
            get {
                return ResourceManager.GetString("HST538_468_English", resourceCulture);
            }
        }

        internal static string HST538_468_Metric {
            get {
                return ResourceManager.GetString("HST538_468_Metric", resourceCulture);
            }
        }

        internal static string HST6_341_English {
            get {
                return ResourceManager.GetString("HST6_341_English", resourceCulture);
            }
        }

        internal static string HST6_341_Metric {
            get {
                return ResourceManager.GetString("HST6_341_Metric", resourceCulture);
            }
        }

        internal static string HST6_468_English {
            get {
                return ResourceManager.GetString("HST6_468_English", resourceCulture);
            }
        }

        internal static string HST6_468_Metric {
            get {
                return ResourceManager.GetString("HST6_468_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_104X159mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_104X159mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_104X159mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_104X159mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_19X64mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_19X64mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_19X64mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_19X64mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_25X25mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_25X25mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_25X25mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_25X25mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_25X54mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_25X54mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_25X54mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_25X54mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_25x89mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_25x89mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_25x89mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_25x89mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_51X60mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_51X60mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_51X60mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_51X60mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_57X32mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_57X32mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_57X32mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_57X32mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_59X102mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_59X102mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_59X102mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_59X102mm_Metric", resourceCulture);
            }
        }

        internal static string LW_DURABLE_59X190mm_English {
            get {
                return ResourceManager.GetString("LW_DURABLE_59X190mm_English", resourceCulture);
            }
        }

        internal static string LW_DURABLE_59X190mm_Metric {
            get {
                return ResourceManager.GetString("LW_DURABLE_59X190mm_Metric", resourceCulture);
            }
        }

        internal static string mm12 {
            get {
                return ResourceManager.GetString("mm12", resourceCulture);
            }
        }

        internal static string mm12xmm12 {
            get {
                return ResourceManager.GetString("mm12xmm12", resourceCulture);
            }
        }

        internal static string mm12xmm19 {
            get {
                return ResourceManager.GetString("mm12xmm19", resourceCulture);
            }
        }

        internal static string mm12xmm25 {
            get {
                return ResourceManager.GetString("mm12xmm25", resourceCulture);
            }
        }

        internal static string mm12xmm38 {
            get {
                return ResourceManager.GetString("mm12xmm38", resourceCulture);
            }
        }

        internal static string mm12xmm46 {
            get {
                return ResourceManager.GetString("mm12xmm46", resourceCulture);
            }
        }

        internal static string mm19 {
            get {
                return ResourceManager.GetString("mm19", resourceCulture);
            }
        }

        internal static string mm19xmm25 {
            get {
                return ResourceManager.GetString("mm19xmm25", resourceCulture);
            }
        }

        internal static string mm19xmm46 {
            get {
                return ResourceManager.GetString("mm19xmm46", resourceCulture);
            }
        }

        internal static string mm21xmm101 {
            get {
                return ResourceManager.GetString("mm21xmm101", resourceCulture);
            }
        }

        internal static string mm21xmm21 {
            get {
                return ResourceManager.GetString("mm21xmm21", resourceCulture);
            }
        }

        internal static string mm21xmm40 {
            get {
                return ResourceManager.GetString("mm21xmm40", resourceCulture);
            }
        }

        internal static string mm24 {
            get {
                return ResourceManager.GetString("mm24", resourceCulture);
            }
        }

        internal static string mm24xmm102 {
            get {
                return ResourceManager.GetString("mm24xmm102", resourceCulture);
            }
        }

        internal static string mm24xmm23 {
            get {
                return ResourceManager.GetString("mm24xmm23", resourceCulture);
            }
        }

        internal static string mm24xmm34 {
            get {
                return ResourceManager.GetString("mm24xmm34", resourceCulture);
            }
        }

        internal static string mm24xmm42 {
            get {
                return ResourceManager.GetString("mm24xmm42", resourceCulture);
            }
        }

        internal static string mm24xmm46 {
            get {
                return ResourceManager.GetString("mm24xmm46", resourceCulture);
            }
        }

        internal static string mm25xmm25 {
            get {
                return ResourceManager.GetString("mm25xmm25", resourceCulture);
            }
        }

        internal static string mm25xmm50 {
            get {
                return ResourceManager.GetString("mm25xmm50", resourceCulture);
            }
        }

        internal static string mm38xmm101 {
            get {
                return ResourceManager.GetString("mm38xmm101", resourceCulture);
            }
        }

        internal static string mm38xmm21 {
            get {
                return ResourceManager.GetString("mm38xmm21", resourceCulture);
            }
        }

        internal static string mm38xmm40 {
            get {
                return ResourceManager.GetString("mm38xmm40", resourceCulture);
            }
        }

        internal static string mm41 {
            get {
                return ResourceManager.GetString("mm41", resourceCulture);
            }
        }

        internal static string mm41xmm23 {
            get {
                return ResourceManager.GetString("mm41xmm23", resourceCulture);
            }
        }

        internal static string mm41xmm42 {
            get {
                return ResourceManager.GetString("mm41xmm42", resourceCulture);
            }
        }

        internal static string mm50xmm101 {
            get {
                return ResourceManager.GetString("mm50xmm101", resourceCulture);
            }
        }

        internal static string mm50xmm21 {
            get {
                return ResourceManager.GetString("mm50xmm21", resourceCulture);
            }
        }

        internal static string mm50xmm40 {
            get {
                return ResourceManager.GetString("mm50xmm40", resourceCulture);
            }
        }

        internal static string mm50xmm76 {
            get {
                return ResourceManager.GetString("mm50xmm76", resourceCulture);
            }
        }

        internal static string mm53 {
            get {
                return ResourceManager.GetString("mm53", resourceCulture);
            }
        }

        internal static string mm53xmm34 {
            get {
                return ResourceManager.GetString("mm53xmm34", resourceCulture);
            }
        }

        internal static string mm53xmm46 {
            get {
                return ResourceManager.GetString("mm53xmm46", resourceCulture);
            }
        }

        internal static string mm54xmm23 {
            get {
                return ResourceManager.GetString("mm54xmm23", resourceCulture);
            }
        }

        internal static string mm54xmm42 {
            get {
                return ResourceManager.GetString("mm54xmm42", resourceCulture);
            }
        }

        internal static string mm6 {
            get {
                return ResourceManager.GetString("mm6", resourceCulture);
            }
        }

        internal static string mm6xmm34 {
            get {
                return ResourceManager.GetString("mm6xmm34", resourceCulture);
            }
        }

        internal static string mm6xmm46 {
            get {
                return ResourceManager.GetString("mm6xmm46", resourceCulture);
            }
        }

        internal static string mm9 {
            get {
                return ResourceManager.GetString("mm9", resourceCulture);
            }
        }

        internal static string mm9xmm25 {
            get {
                return ResourceManager.GetString("mm9xmm25", resourceCulture);
            }
        }

        internal static string OneAndAHalfByFourFifthsInch {
            get {
                return ResourceManager.GetString("OneAndAHalfByFourFifthsInch", resourceCulture);
            }
        }

        internal static string OneAndAHalfByFourInch {
            get {
                return ResourceManager.GetString("OneAndAHalfByFourInch", resourceCulture);
            }
        }

        internal static string OneAndAHalfByOneFourFifthsInch {
            get {
                return ResourceManager.GetString("OneAndAHalfByOneFourFifthsInch", resourceCulture);
            }
        }

        internal static string OneAndAHalfInch {
            get {
                return ResourceManager.GetString("OneAndAHalfInch", resourceCulture);
            }
        }

        internal static string OneAndFiveEightsByOneAndFiveEighthsInch {
            get {
                return ResourceManager.GetString("OneAndFiveEightsByOneAndFiveEighthsInch", resourceCulture);
            }
        }

        internal static string OneAndFiveEightsBySevenEighthsInch {
            get {
                return ResourceManager.GetString("OneAndFiveEightsBySevenEighthsInch", resourceCulture);
            }
        }

        internal static string OneByOneAndAHalfInch {
            get {
                return ResourceManager.GetString("OneByOneAndAHalfInch", resourceCulture);
            }
        }

        internal static string OneByOneAndSevenEighthsInch {
            get {
                return ResourceManager.GetString("OneByOneAndSevenEighthsInch", resourceCulture);
            }
        }

        internal static string OneByOneAndThreeEighthsInch {
            get {
                return ResourceManager.GetString("OneByOneAndThreeEighthsInch", resourceCulture);
            }
        }

        internal static string OneByOneInch {
            get {
                return ResourceManager.GetString("OneByOneInch", resourceCulture);
            }
        }

        internal static string OneByTwoInch {
            get {
                return ResourceManager.GetString("OneByTwoInch", resourceCulture);
            }
        }

        internal static string OneInch {
            get {
                return ResourceManager.GetString("OneInch", resourceCulture);
            }
        }

        internal static string OneInchByFourInch {
            get {
                return ResourceManager.GetString("OneInchByFourInch", resourceCulture);
            }
        }

        internal static string OneInchByOneAndFiveEighthsInch {
            get {
                return ResourceManager.GetString("OneInchByOneAndFiveEighthsInch", resourceCulture);
            }
        }

        internal static string OneInchBySevenEighthsInch {
            get {
                return ResourceManager.GetString("OneInchBySevenEighthsInch", resourceCulture);
            }
        }

        internal static string QuarterByOneAndSevenEightsInch {
            get {
                return ResourceManager.GetString("QuarterByOneAndSevenEightsInch", resourceCulture);
            }
        }

        internal static string QuarterByOneAndThreeEighthsInch {
            get {
                return ResourceManager.GetString("QuarterByOneAndThreeEighthsInch", resourceCulture);
            }
        }

        internal static string QuarterInch {
            get {
                return ResourceManager.GetString("QuarterInch", resourceCulture);
            }
        }

        internal static string ThreeEighthsByOneInch {
            get {
                return ResourceManager.GetString("ThreeEighthsByOneInch", resourceCulture);
            }
        }

        internal static string ThreeEighthsInch {
            get {
                return ResourceManager.GetString("ThreeEighthsInch", resourceCulture);
            }
        }

        internal static string ThreeQuarterInch {
            get {
                return ResourceManager.GetString("ThreeQuarterInch", resourceCulture);
            }
        }

        internal static string ThreeQuartersByOneAndSevenEighthsInch {
            get {
                return ResourceManager.GetString("ThreeQuartersByOneAndSevenEighthsInch", resourceCulture);
            }
        }

        internal static string ThreeQuartersByOneInch {
            get {
                return ResourceManager.GetString("ThreeQuartersByOneInch", resourceCulture);
            }
        }

        internal static string TwoAndOneEightsByOneAndFiveEighthsInch {
            get {
                return ResourceManager.GetString("TwoAndOneEightsByOneAndFiveEighthsInch", resourceCulture);
            }
        }

        internal static string TwoAndOneEightsBySevenEighthsInch {
            get {
                return ResourceManager.GetString("TwoAndOneEightsBySevenEighthsInch", resourceCulture);
            }
        }

        internal static string TwoByFourFifthsInch {
            get {
                return ResourceManager.GetString("TwoByFourFifthsInch", resourceCulture);
            }
        }

        internal static string TwoByFourInch {
            get {
                return ResourceManager.GetString("TwoByFourInch", resourceCulture);
            }
        }

        internal static string TwoByOneAndAHalfInch {
            get {
                return ResourceManager.GetString("TwoByOneAndAHalfInch", resourceCulture);
            }
        }

        internal static string TwoByOneAndSevenEighthsInch {
            get {
                return ResourceManager.GetString("TwoByOneAndSevenEighthsInch", resourceCulture);
            }
        }

        internal static string TwoByOneAndThreeEightsInch {
            get {
                return ResourceManager.GetString("TwoByOneAndThreeEightsInch", resourceCulture);
            }
        }

        internal static string TwoByThreeInch {
            get {
                return ResourceManager.GetString("TwoByThreeInch", resourceCulture);
            }
        }

        internal static string TwoInch {
            get {
                return ResourceManager.GetString("TwoInch", resourceCulture);
            }
        }
    }
}
