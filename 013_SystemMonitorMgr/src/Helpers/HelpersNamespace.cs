// UniwillSystemMonitor imports this namespace; the one helper it calls, AddRange, is Infrastructure's
// (Infrastructure.Helpers.CollectionExtensions), so the namespace holds nothing of its own.
namespace SystemMonitorMgr.Helpers
{
}
