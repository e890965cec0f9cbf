/*
 * Declares two visitors, one over label objects and one over their info objects, each with
 * separate methods for die-cut and continuous kinds.
 */
#region using


using System.Windows;


#endregion

namespace DYMO.CALROREX.Runtime
{
    public interface ILabelVisitor
    {
        void VisitDieCutLabel(DieCutLabel label);
        void VisitContinuousLabel(ContinuousLabel label);
    }

    public interface ILabelInfoVisitor
    {
        void VisitDieCutLabelInfo(DieCutLabelInfo labelInfo);
        void VisitContinuousLabelInfo(ContinuousLabelInfo labelInfo);
    }
}
