/*
 * Holds two public string constants, PerformanceView and PerformanceSummaryView, shared across the
 * module.
 */
namespace SystemPerformanceMgr.Constants
{
    public static class PerformanceTuningConstants
    {
        public const string PERFORMANCE_VIEW = "PerformanceView";
        public const string PERFORMANCE_SUMMARY_VIEW = "PerformanceSummaryView";
    }
}
