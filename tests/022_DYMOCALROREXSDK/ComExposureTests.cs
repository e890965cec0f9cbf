using System;
using System.Reflection;
using System.Runtime.InteropServices;
using DYMO.CALROREX.SDK;
using DYMO.CALROREX.SDK.CALROREX7SDK;
using Xunit;

namespace Tests._022
{
    public class ComExposureTests
    {
        // Marshal.IsTypeVisibleFromCom is not in Mono: its rule (public, ComVisible not false on the
        // type, else on the assembly) is read from the attributes.
        static bool VisibleFromCom(Type t)
        {
            var visible = t.GetCustomAttribute<ComVisibleAttribute>() ?? t.Assembly.GetCustomAttribute<ComVisibleAttribute>();
            return t.IsPublic && (visible == null || visible.Value);
        }

        [Theory]
        [InlineData(typeof(DymoAddIn), typeof(IDymoAddin6), "Dymo.DymoAddIn")]
        [InlineData(typeof(DymoLabels), typeof(IDymoLabels3), "Dymo.DymoLabels")]
        [InlineData(typeof(DymoHighLevelSDK), typeof(IDymoHighLevelSDK), "CALROREX8BackwardCompatibleSDK.DymoHighLevelSDK")]
        public void SdkClassesAreReachableByTheirProgIds(Type cls, Type itf, string progId)
        {
            Assert.True(VisibleFromCom(cls) && VisibleFromCom(itf) && itf.IsAssignableFrom(cls));
            Assert.Equal(progId, cls.GetCustomAttribute<ProgIdAttribute>().Value);
        }
    }
}
