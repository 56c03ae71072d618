/*
 * Defines one operation that maps a command name and byte parameters to a byte reply.
 */
namespace MelbeLio.NucLed.Interface
{
    public interface INucLedManager
    {
        byte[] Wmi(string CommandName, byte[] Parameters);
    }
}
